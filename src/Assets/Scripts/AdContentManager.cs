/*
 * Picks one ad offer at random, weighted by each offer's weight, from the offers whose package
 * Reg.PlatformAPI.IsAppInstalled reports as not installed. Candidates are gathered into a static
 * list that is cleared at the start of every call, so the list only ever holds the latest call's
 * candidates. GetTestAds supplies a fixed JSON string in the TransferFlowAd shape.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdContentManager
{
    /// <summary>
    /// Shared by every call and rebuilt each time; the returned object is one of the caller's own
    /// AdContent instances, not a copy.
    /// </summary>
    private static List<AdContent> randomedList = new List<AdContent>();
    public static AdContent randomAdContent(AdContent[] adContents)
    {
        if(randomedList.Count > 0){
            randomedList.Clear();
        }

        foreach (AdContent ac in adContents)
        {
            if (!Reg.PlatformAPI.IsAppInstalled(ac.pkg)){
                randomedList.Add(ac);
            }
        }

        // get total weight
        float totalWeight = 0;
        foreach (AdContent ac in randomedList)
        {
            if (!Reg.PlatformAPI.IsAppInstalled(ac.pkg)){    // but app is not installed
                totalWeight += ac.weight;
            }
        }

        // Nothing can be picked if no candidate remains or if all remaining weights are zero.
        if(totalWeight == 0){
            return null;
        }

        // random with weight
        int randomIndex = -1;
        // Unity's float Random.Range includes its upper bound. The loop subtracts weights until
        // the value falls inside one entry's span. With weights 90 and 10, a draw of 95 skips the
        // first entry (95 ≥ 90), drops to 5 and picks the second. A draw exactly equal to
        // totalWeight matches no entry and leaves randomIndex at -1. Zero-weight entries never
        // win.
        float randomValue = Random.Range(0, totalWeight);
        for (int i = 0; i < randomedList.Count; i++)
        {
            AdContent ac = randomedList[i];
            if (randomValue < ac.weight)
            {
                randomIndex = i;
                break;
            }
            else
            {
                randomValue -= ac.weight;
            }
        }
        if (randomIndex >= 0 && randomIndex < randomedList.Count)
        {
            return randomedList[randomIndex];
        }
        else
        {
            return null;
        }
    }

    public static string GetTestAds()
    {
        return "{\"offers\":[{\"priority\":1,\"weight\":90,\"appId\":192,\"adType\":2,\"pkg\":\"com.puzzles.game.fd.two\",\"iconUrl\":\"http:\\/\\/cdn.example\\/img\\/192_icon.png\",\"videoUrl\":\"http:\\/\\/cdn.example\\/video\\/192_20181109.mp4\",\"imgUrl\":\"http:\\/\\/cdn.example\\/img\\/192_image.png\",\"indexImgUrl\":\"\",\"title\":\"Husband is Back\",\"desc\":\"I'm sure you can't catch the 5th cheater\",\"callToAction\":\"Play Now\",\"link\":\"market:\\/\\/details?id=com.puzzles.game.fd.two&referrer=utm_source%3Dtrans%26utm_medium%3Dcpa%26utm_term%3DCats%26utm_content%3Dlogolink%26utm_campaign%3D192-ALL-ALL-0831-online-v1\"},{\"priority\":1,\"weight\":10,\"appId\":172,\"adType\":2,\"pkg\":\"com.physics.sim.game.cat\",\"iconUrl\":\"http:\\/\\/cdn.example\\/img\\/172_icon.png\",\"videoUrl\":\"http:\\/\\/cdn.example\\/video\\/36949049_192933011374435_6835209510403308741_n.mp4\",\"imgUrl\":\"https:\\/\\/beebom-redkapmedia.netdna-ssl.com\\/wp-content\\/uploads\\/2016\\/01\\/Reverse-Image-Search-Engines-Apps-And-Its-Uses-2016.jpg\",\"indexImgUrl\":\"\",\"title\":\"Hello Cats\",\"desc\":\"Free Funny Puzzle Game for Android\",\"callToAction\":\"Play Now\",\"link\":\"market:\\/\\/details?id=com.physics.sim.game.cat&referrer=utm_source%3Dtrans%26utm_medium%3Dcpa%26utm_term%3DCats%26utm_content%3Dlogolink%26utm_campaign%3D172-ALL-ALL-0831-online-v1\"}]}";
    }
}
