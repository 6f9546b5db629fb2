using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Persistent: rewarded ads, and the cool-downs of the cash ad and the boost ad.
/// </summary>
public class UnityAdsController : MonoBehaviour
{
    private static UnityAdsController instance;
    public static UnityAdsController Instance { get { return instance; } }

    public static int showCount;
    public static int remainSecondsRewardDia;
    public static int remainSecondsBoost;
    public static bool IsAdsBoost { get { return remainSecondsBoost > 0; } }

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1);
            if (remainSecondsRewardDia > 0) remainSecondsRewardDia--;
            if (remainSecondsBoost > 0) remainSecondsBoost--;
        }
    }

    /// <summary>
    /// A box whose ad is watched to the end opens at once.
    /// </summary>
    public void ShowRewarAds_Boxtime(DataObtainBox box)
    {
        Advertisement.Show("rewardedVideo", new ShowOptions
        {
            resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                    ObtainMaskManager.Instance.Open(box, true);
            }
        });
    }
}
