/*
 * Event mission that adds a configured economy amount to GameBalance, forces the temp-to-perm
 * transition's food balance to that amount's food value, and reports the event finished.
 */
using UnityEngine;

public class CleanUpMission : GenericEventMission
{
    private GameBalance.GameEconomyAmount amountToGive;

    private string locaDescription;

    private string locaName;

    public override string NameKey => locaName;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public CleanUpMission(GameBalance.GameEconomyAmount amount, Sprite picture, string id, string name, string description)
    {
        amountToGive = amount;
        Picture = picture;
        MissionId = id;
        locaDescription = description;
        locaName = name;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            GameBalance.Instance.AddAmount(amountToGive);
            GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.ForceFoodBalance((int)amountToGive.Food);
            RAGameManager.FindInstance().MarkEventFinished();
        };
        // StartTransfer sits in the finishedCallback slot, which runs 1.2 s after the sun comes
        // up. The balance change and MarkEventFinished sit in the loading-screen slot.
        DoAfterLoadingScreen(delegate
        {
            GameObjectSingleton<GameBalanceTempToPermTransition>.Instance.StartTransfer();
        }, finished);
    }
}
