/*
 * Event mission that, from the loading-screen slot of DoAfterLoadingScreen, fully heals each alive
 * team survivor, optionally raises their maximum health, and reports the event finished.
 */
using UnityEngine;

public class RestMission : GenericEventMission
{
    private readonly string locaDescription;

    private readonly int maxHp;

    private readonly string name;

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public RestMission(Sprite picture, int hpBuff, string locaName, string locaDesc, string id)
    {
        maxHp = hpBuff;
        name = locaName;
        locaDescription = locaDesc;
        Picture = picture;
        MissionId = id;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            foreach (CharacterBehaviour survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
            {
                // The heal uses MaxHealth before it is raised, so it restores health up to the old
                // maximum. A maxHp of zero or below skips the increase, which makes the mission a
                // plain full heal.
                survivor.Character.Stats.Heal(survivor.Character.Stats.MaxHealth);
                if (maxHp > 0)
                {
                    survivor.Character.Stats.IncreaseMaxHealth(maxHp);
                }
            }
            RAGameManager.FindInstance().MarkEventFinished();
        };
        DoAfterLoadingScreen(delegate
        {
        }, finished);
    }
}
