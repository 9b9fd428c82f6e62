/*
 * Gives random rolls whose chance grows with every miss and falls back after a hit. State is kept
 * per string id in a static dictionary shared by all callers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForcedProbabilityRandom
{
    private static readonly Dictionary<string, ForcedProbabilityRandomInformation> randomTable =
        new Dictionary<string, ForcedProbabilityRandomInformation>() ;

    public struct ForcedProbabilityRandomInformation
    {
        public float intitialProbability;
        public int   tryCount;
    }

    public static bool RandomProbability(string id, float probability)
    {
        ForcedProbabilityRandomInformation pInfo;

        // The probability is stored only on an id's first call; values passed later are ignored
        // until ResetRandomProbability removes the entry.
        if (!randomTable.TryGetValue(id, out pInfo))
        {
            pInfo = new ForcedProbabilityRandomInformation()
            {
                intitialProbability = probability,
                tryCount = 1
            };
            randomTable.Add(id, pInfo);
        }

        // The chance is the stored probability times the tries since the last hit. With 0.2 it is
        // 0.2, 0.4, 0.6 and so on, and by the sixth try it passes 1, so a hit is certain.
        float p = pInfo.intitialProbability * (float) pInfo.tryCount;

        var result = Random.value < p;

        if (result)
        {
            pInfo.tryCount = 1;
        }
        else
        {
            pInfo.tryCount += 1;
        }

        // The struct is a copy, so it must be written back for the try count to persist.
        randomTable[id] = pInfo;

        return result;
    }

    public static void ResetRandomProbability(string id)
    {
        randomTable.Remove(id);
    }
}
