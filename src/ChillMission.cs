/*
 * Event mission that lowers a ChillRating by a fixed amount and then reports the event finished,
 * both from the work it passes to DoAfterLoadingScreen.
 */
using UnityEngine;

public class ChillMission : GenericEventMission
{
    private readonly ChillRating chillrating;

    private readonly int chillAmount;

    private readonly string locaDescription;

    private readonly string name;

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public ChillMission(ChillRating rating, Sprite picture, string locaName, string locaDesc, int number, string id)
    {
        chillrating = rating;
        Picture = picture;
        name = locaName;
        locaDescription = locaDesc;
        chillAmount = number;
        MissionId = id;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            this.chillrating.Chill(this.chillAmount);
            RAGameManager.FindInstance().MarkEventFinished();
        };
        // The empty delegate fills the finishedCallback slot and finished is passed as
        // loadingCallback, so the chill runs from the loading-screen action, not after the sun
        // comes back up.
        DoAfterLoadingScreen(delegate
        {
        }, finished);
    }
}
