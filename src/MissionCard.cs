/*
 * Fills a mission choice card from an IMission: title, picture, description, vote count and a
 * colour shared by background and description. Map missions also get three stat bars, hidden or
 * partly hidden for final wave and rocket missions, and a final wave mission shows the icon of its
 * boss enemy. SetVotes keeps the vote badge hidden at zero and uses singular or plural text
 * otherwise.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionCard : AbstractCardRepresentation
{
    [Header("Difficulty And Color")]
    [SerializeField]
    protected Color defaultColor;

    [SerializeField]
    protected Color rareColor;

    [SerializeField]
    protected Color rocketEventColor;

    /// <summary>
    /// Indexed by threat level minus one, so a level of 3 picks difficultyColors[2]; levels must
    /// lie from 1 up to the array length.
    /// </summary>
    [SerializeField]
    protected Color[] difficultyColors;

    [Header("Stats Panel")]
    [SerializeField]
    private GameObject statsObject;

    [SerializeField]
    protected MissionCardStatBar sizeBar;

    [SerializeField]
    protected MissionCardStatBar lootBar;

    [SerializeField]
    protected MissionCardStatBar difficultyBar;

    [Header("Boss Zombie")]
    [SerializeField]
    private GenericSpawnEvent bossReference;

    [SerializeField]
    private Image bossField;

    [Header("Other")]
    [SerializeField]
    private TextMeshProUGUI voteField;

    [SerializeField]
    private GameObject voteObject;

    [SerializeField]
    protected Image cardBackground;

    [SerializeField]
    protected TextMeshProUGUI descriptionField;

    public int Votes { get; set; }

    /// <summary>
    /// The colour is decided in order, each step overriding the last: defaultColor, then the threat
    /// level colour for map missions, then rareColor for rare maps, then the picked modifier
    /// event's MissionColor when that event sets OverrideColor.
    /// </summary>
    public void ApplyMission(IMission mission)
    {
        this.Mission = mission;
        this.missionTitleField.text = this.Mission.Name.ToUpper();

        if (this.Mission.Picture != null)
        {
            this.missionImageField.sprite = this.Mission.Picture;
            this.missionImageField.SetNativeSize();
        }

        // A freshly applied card starts with the vote badge hidden.
        this.SetVotes(0);

        Color _color = defaultColor;

        IMapMission mapMission = mission as IMapMission;

        this.statsObject.SetActive(mapMission != null);

        if (mapMission != null)
        {
            // Each bar lights as many dots as the enum's integer value.
            this.sizeBar.SetFill((int)mapMission.MapSettings.size);
            this.lootBar.SetFill((int)mapMission.MapSettings.lootNiveu);
            this.difficultyBar.SetFill((int)mapMission.MapSettings.threatLevel);

            _color = this.difficultyColors[(int)mapMission.MapSettings.threatLevel - 1];

            if (mapMission.MapSettings.isRare)
            {
                _color = rareColor;
            }

            if (mission is FinalWaveMission)
            {
                this.lootBar.gameObject.SetActive(false);
                this.sizeBar.gameObject.SetActive(false);

                // The boss sprite is only shown when the first spawn has an IEnemy component;
                // otherwise bossField keeps its current state.
                var trans = this.bossReference.GetFirstSpawn();
                var enemy = trans.GetComponent<IEnemy>();

                if (enemy != null)
                {
                    bossField.sprite = enemy.TypeStats.Icon;
                    bossField.gameObject.SetActive(true);
                    bossField.SetNativeSize();
                }
            }

            if (mission is RocketMission)
            {
                this.difficultyBar.gameObject.SetActive(false);
                this.lootBar.gameObject.SetActive(false);
                this.sizeBar.gameObject.SetActive(false);
            }

            MapMission mMission = mission as MapMission;

            if (mMission != null && mMission.PickedModifierEvent != null && mMission.PickedModifierEvent.OverrideColor == true)
            {
                _color = mMission.PickedModifierEvent.MissionColor;
            }
        }

        IMapEventSpecifier mapEventSpecifier = mission as IMapEventSpecifier;

        // A picked modifier event replaces the mission's own description; either text is
        // upper-cased.
        if (mapEventSpecifier != null && mapEventSpecifier.PickedModifierEvent != null)
        {
            this.descriptionField.text = mapEventSpecifier.PickedModifierEvent.EventDescription.ToUpper();
        }
        else
        {
            this.descriptionField.text = mission.Description.ToUpper();
        }

        this.cardBackground.color = _color;
        this.descriptionField.color = _color;
    }

    public void SetVotes(int amount)
    {
        this.Votes = amount;

        if (this.Votes == 0)
        {
            this.voteObject.SetActive(false);
        }
        else
        {
            // One vote uses the singular text; any other non-zero count fills the "Twitch/x_votes"
            // format, so 5 gives that string with 5 inserted.
            this.voteField.text = (this.Votes == 1) ? Loca.Get("Twitch/1_vote") : string.Format(Loca.Get("Twitch/x_votes"), this.Votes);

            this.voteObject.SetActive(true);
        }
    }
}
