/*
 * Counts secret lootables looted during waves. At each wave start it finds every SecretLootable in
 * the scene and subscribes to it. At each won wave it unsubscribes from that same set.
 */
using UnityEngine;

[CreateAssetMenu]
public class SecretHouseRatable : AbstractRunRatingPoints
{
    [SerializeField] private int ratingInterval;

    [SerializeField] private float pointsPerInterval;

    private RAGameManager gm;

    private SecretLootable[] secretHouses;

    /// <summary>
    /// 5 finds with interval 4 and 3 points gives 1.25 * 3 = 3.75, rounded to 4.
    /// </summary>
    public override int Value => Mathf.RoundToInt((float)Count / ratingInterval * pointsPerInterval);

    public override int Count => RunRatingStatsFactory.Instance.LoadStat("SecretHouses");

    public override void StartTracking()
    {
        gm = RAGameManager.FindInstance();
        if (gm != null)
        {
            gm.WaveStarted += Listen;
            gm.WaveWon += UnListen;
        }
    }

    private void UnListen(int obj)
    {
        // Detaches from the houses found at the latest wave start.
        foreach (var secretHouse in secretHouses)
        {
            secretHouse.SecretLooted -= OnSecretFound;
        }
    }

    private void Listen(int obj)
    {
        secretHouses = FindObjectsOfType<SecretLootable>();

        foreach (var secretHouse in secretHouses)
        {
            secretHouse.SecretLooted += OnSecretFound;
        }
    }

    private void OnSecretFound()
    {
        RunRatingStatsFactory.Instance.SaveStat("SecretHouses", Count + 1);
    }

    public override void StopTracking()
    {
        if (gm != null)
        {
            gm.WaveStarted -= Listen;
            gm.WaveWon -= UnListen;
        }
    }
}
