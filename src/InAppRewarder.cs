/*
 * Hands out in-app purchase rewards. Each Give method builds a RewardBundle from a bundle
 * definition, redeems it through RewardRedeemerController, and raises PurchasedInApp. On the first
 * purchase the skin reward is merged in, and the FirstPurchase key in the encrypted save is marked
 * so later purchases skip that bonus. The inspector button clears the key again.
 */
using PS.SaveX;
using Sirenix.OdinInspector;
using UnityEngine;

public class InAppRewarder : MonoBehaviour
{
    [SerializeField] private RewardBundleDefinition[] crowbarRewards;
    [SerializeField] private RewardBundleDefinition[] partRewards;
    [SerializeField] private RewardBundleDefinition   scavengerReward;
    [SerializeField] private RewardBundleDefinition   skinReward;

    public event System.Action PurchasedInApp;
    public event System.Action<string> PurchaseInAppFailed;
    
    [Button]
    private void ResetFirstPurchase()
    { 
        SaveFactory.CryptedSaveFile.SetString("FirstPurchase","");   
    }
    
    public void GivePartTier(int tier)
    {
        // Tiers count from 1, so tier 1 reads partRewards[0]; tier 0, or a tier above the array
        // length, throws an index-out-of-range exception.
        giveReward(partRewards[tier - 1]);
    }

    public void GiveCrowbarTier(int tier)
    {
        giveReward(crowbarRewards[tier-1]);
    }

    public void GiveScavengerPack()
    {
        giveReward(scavengerReward);
    }

    public void GiveSkinBag()
    {
        giveReward(skinReward);
    }
    
    private void redeemReward(RewardBundle bundle)
    {
        GameObjectSingleton<RewardRedeemerController>.Instance.RedeemBundle(bundle, null);
    }
    
    private void giveReward( RewardBundleDefinition bundleDef)
    {
        var rewardBundle = RewardBundle.CreateFromDefintion(bundleDef);

        if (CheckIfFirstPurchase())
        {
            rewardBundle.MergeWithBundleDefinition(skinReward);
            // The key is marked before redeeming, so the bonus is already used up when
            // redeemReward runs.
            SaveFactory.CryptedSaveFile.SetString("FirstPurchase","Done");
        }
        
        redeemReward(rewardBundle);

        PurchasedInApp?.Invoke();
    }

    public static bool CheckIfFirstPurchase()
    {
        // Any stored value other than "Done", including the empty default for a missing key,
        // counts as no purchase yet.
        return SaveFactory.CryptedSaveFile.GetString("FirstPurchase","") != "Done";
    }
}
