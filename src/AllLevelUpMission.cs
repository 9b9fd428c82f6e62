/*
 * Runs an event that, after the shared loading-screen sequence, raises every upgradeable character
 * rank in the scene by a fixed number of levels. StartMission hands DoAfterLoadingScreen a
 * callback that gathers all CharacterRank objects and starts LevelUpCharacterLoop. The loop uses
 * up that list one entry at a time and reports the event finished once the list is empty.
 * Activatable only checks whether any alive team survivor can be upgraded.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class AllLevelUpMission : GenericEventMission, ILockableMission
{
    private readonly int levelAmount;

    private readonly string locaDescription;

    private readonly string name;

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public bool Activatable => GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Any((CharacterBehaviour t) => CharacterRank.CanCharacterBeUpgraded(t));

    public AllLevelUpMission(Sprite picture, int level, string locaDesc, string locaName, string id)
    {
        Picture = picture;
        name = locaName;
        locaDescription = locaDesc;
        levelAmount = level;
        MissionId = id;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            System.Collections.Generic.List<CharacterRank> allCharacters = Object.FindObjectsOfType<CharacterRank>().ToList();
            this.LevelUpCharacterLoop(allCharacters);
        };
        DoAfterLoadingScreen(finished);
    }

    /// <summary>
    /// Recursive loop over a list that it owns and shrinks. Each call removes the head entry. An
    /// upgradeable rank gets levelAmount silent level increases, one visible effect and a 0.35 s
    /// pause before the next entry; a rank that cannot be upgraded is skipped at once. Example:
    /// ranks A, B and C with only A and C upgradeable finish after two pauses, about 0.7 s.
    /// </summary>
    private void LevelUpCharacterLoop(System.Collections.Generic.List<CharacterRank> allCharacters)
    {
        if (allCharacters.Count == 0)
        {
            RAGameManager.FindInstance().MarkEventFinished();
            return;
        }
        CharacterRank characterRank = allCharacters[0];
        CharacterBehaviour character = characterRank.GetComponentInParent<CharacterBehaviour>();
        allCharacters.RemoveAt(0);
        if (CharacterRank.CanCharacterBeUpgraded(character))
        {
            for (int i = 0; i < levelAmount; i++)
            {
                characterRank.IncreaseLevelWithoutEffect();
            }
            characterRank.levelUpEffect();
            DOVirtual.DelayedCall(0.35f, delegate
            {
                this.LevelUpCharacterLoop(allCharacters);
            });
        }
        else
        {
            LevelUpCharacterLoop(allCharacters);
        }
    }
}
