/*
 * Drops an airdrop at the scene's AirdropTarget when the survivor truck arrives at base on a wave
 * whose number divides evenly by dayIntervall. The handler reads the game manager and target that
 * Activate cached.
 */
using UnityEngine;
using Assets.Scripts.Daily;

public class SurpriseAirdrop : AbstractDailyGameModifier
{
    [SerializeField] private GameObject airdrop;
    [SerializeField] private int dayIntervall;
    
    private SurvivorTruck survivorTruck;
    private RAGameManager gameManager;
    private AirdropTarget airdropTarget;
    
    public override void ActivateModifier()
    {
        survivorTruck = FindObjectOfType<SurvivorTruck>();
        gameManager = RAGameManager.FindInstance();
        survivorTruck.OnArrivedAtBase += checkForAirdrop;
        airdropTarget = FindObjectOfType<AirdropTarget>();
    }

    public override string Description => string.Format(Loca.Get(description), dayIntervall);

    private void checkForAirdrop()
    {
        // The modulo picks the waves: with dayIntervall 3, waves 3, 6 and 9 get a drop.
        // dayIntervall must be non-zero, because integer modulo by zero throws.
        if (gameManager.WaveInfo.WaveNumber % dayIntervall == 0)
        {
            airdropTarget.SpawnAirdrop(airdrop);
        }
    }

    public override void DisableModifier()
    {
        survivorTruck.OnArrivedAtBase -= checkForAirdrop;
    }
    
}
