/*
 * Training event that runs a 2 s unscaled sunset and sunrise, then raises the lowest-ranked
 * character in the scene to badge level 4 and reports the event finished. It does not use the
 * shared loading-screen sequence.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class LevelUPEventMission : GenericEventMission, ILockableMission
{
    public override string NameKey => "mission/training_title";

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get("mission/training_mission_description");

    public override Sprite Picture { get; }

    public bool Activatable => Object.FindObjectsOfType<CharacterRank>().Any((CharacterRank t) => t.BadgeLvl < 4);

    public LevelUPEventMission(Sprite picture, string id)
    {
        Picture = picture;
        MissionId = id;
    }

    public override void StartMission()
    {
        BaseOverlayController baseOverlay = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<BaseOverlayController>();
        baseOverlay.SunDown(false);
        DOVirtual.DelayedCall(2f, delegate
        {
            baseOverlay.SunUp();
            // Ascending order plus FirstOrDefault picks the lowest BadgeLvl, or null when the
            // scene has no ranks; the bool check then skips the null case. The loop relies on
            // IncreaseLevel raising BadgeLvl. Example: with ranks at 1, 3 and 4, the first rank
            // gets three calls.
            CharacterRank characterRank = Object.FindObjectsOfType<CharacterRank>().OrderBy((CharacterRank t) => t.BadgeLvl).FirstOrDefault();
            if ((bool)characterRank)
            {
                while (characterRank.BadgeLvl < 4)
                {
                    characterRank.IncreaseLevel();
                }
            }
            RAGameManager.FindInstance().MarkEventFinished();
        }, true);
    }
}
