/*
 * Caches one prestige-scaled wrapper around GameBalance.Instance. It is recreated when the cached
 * PrestigeManager is missing or destroyed; a destroyed one is detected through Unity's Equals
 * override.
 */
using System;

public class PrestigeGameAmountMultiplicatorFactory
{
    private static PrestigeGameAmountMultiplicator _instance;
    private static IPrestigeLevel prestigeInstance;

    public static PrestigeGameAmountMultiplicator Instance
    {
        get
        {
            if (_instance != null && prestigeInstance != null && !prestigeInstance.Equals(null))
            {
                return _instance;
            }
            
            prestigeInstance = PrestigeManager.FindInstance();
            return _instance = new PrestigeGameAmountMultiplicator(prestigeInstance, GameBalance.Instance);
        }
    }
}
