/*
 * Decides when to show ads, using a purchase check, a downloaded configuration and a counter for
 * each ad type. Awake starts a coroutine that wakes every 30 seconds and downloads a text file
 * once 30 minutes have passed since the last download. It parses the file's first row into two
 * frequencies and a date window, and seeds the counters with random offsets. Init must run before
 * Show can fire, and Show stays silent while no configuration is loaded. Each Show call counts one
 * attempt, and an ad plays when the count reaches the configured frequency; the SponsorPay type
 * takes turns between Vungle and Applifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CAdvertising : MonoBehaviour
{
    /// <summary>
    /// Both date columns of the configuration row use this format: day and month without leading
    /// zeros and a four-digit year, parsed with the invariant culture.
    /// </summary>
    private const string DATE_FORMAT = "d.M.yyyy";

    private bool m_Initialized = false;
    public ApplifierImpactMobile m_Applifier;
    public CInAppPurchasing m_InAppPurchasing;

    /// <summary>
    /// IsEnabled compares this with the configuration's From and To, and both ends are inclusive.
    /// </summary>
    public DateTime FirstLaunch;
    public bool Enabled;

    /// <summary>
    /// This stays null until a download parses, and it is cleared again whenever a download
    /// finishes. A failed refresh therefore turns all ads off until the next good one.
    /// </summary>
    private AdvertisingConfiguration? m_Configuration = null;

    /// <summary>
    /// There is one counter per EAdvertisingType value, indexed by the enum cast to int. The enum's
    /// values must run from zero with no gaps.
    /// </summary>
    private int[] m_AdvertisingAttemps;

    /// <summary>
    /// While false, the next SponsorPay show goes to Applifier, and each SponsorPay show flips it.
    /// </summary>
    private bool m_NextVungle;

    private string m_RemoteConfigUrl = 
        "https://config.example/advertisingAndroid.txt";

    /// <summary>
    /// Set far in the past so the worker's first pass downloads at once.
    /// </summary>
    private DateTime m_LastDownloadTime = new DateTime(1900, 1, 1);

    public CAdvertising()
    {
        var values = Enum.GetValues(typeof(EAdvertisingType));
        m_AdvertisingAttemps = new int[values.Length];
    }

    /// <summary>
    /// CanUseSponsorPay returns true, so Chartboost, Applifier and Vungle are all set up here. The
    /// flag that CanShow requires is set last.
    /// </summary>
    public void Init()
    {
        InitChartboost();
        if (CanUseSponsorPay())
        {
            InitApplifier();
            InitVungle();
        }
        m_Initialized = true;
    }

    public void Show(EAdvertisingType advertisingType)
    {
        // This is checked before CanShow, so attempt counters don't advance for players who bought
        // ad removal.
        if (m_InAppPurchasing.IsProductPurchased(EProductType.GetRidOfAds))
            return;

        // CanShow increments the counter, so each call that gets this far counts as one attempt
        // even when no ad appears.
        if (!CanShow(advertisingType))
            return;

        switch (advertisingType)
        {
            case EAdvertisingType.Chartboost:
                ShowChartboost();
                break;
            case EAdvertisingType.SponsorPay:
                if (CanUseSponsorPay())
                {
                    if (m_NextVungle)
                        ShowVungle();
                    else
                        ShowApplifier();
                    // The toggle flips even when the chosen network had nothing ready, because
                    // ShowVungle and ShowApplifier skip silently.
                    m_NextVungle = !m_NextVungle;
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Take a frequency of 3 and a counter of 0: calls 1 and 2 return false, and call 3 resets the
    /// counter to 0 and returns true. A frequency of 1 makes every call true. An out-of-window
    /// first launch or a frequency of 0 leaves the counter untouched.
    /// </summary>
    private bool CanShow(EAdvertisingType advertisingType)
    {
        if (m_Initialized && Enabled && m_Configuration != null)
        {
            if (m_Configuration.Value.IsEnabled(FirstLaunch, advertisingType))
            {
                m_AdvertisingAttemps[(int)advertisingType]++;
                if (m_AdvertisingAttemps[(int)advertisingType] >= m_Configuration.Value.GetFrequency(advertisingType))
                {
                    m_AdvertisingAttemps[(int)advertisingType] = 0;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// This returns true, so the SponsorPay networks are always initialized and always eligible.
    /// </summary>
    private bool CanUseSponsorPay()
    {
        bool result = true;
        return result;
    }

    private void InitChartboost()
    {
        Chartboost.didCacheInterstitialEvent += HandledidCacheInterstitialEvent;
        Chartboost.didCacheMoreAppsEvent += HandledidCacheMoreAppsEvent;
        Chartboost.didFailToCacheInterstitialEvent += HandledidFailToCacheInterstitialEvent;
        Chartboost.didFailToCacheMoreAppsEvent += HandledidFailToCacheMoreAppsEvent;
        Chartboost.didFinishInterstitialEvent += HandledidFinishInterstitialEvent;
        Chartboost.didFinishMoreAppsEvent += HandledidFinishMoreAppsEvent;

        Chartboost.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE", "YOUR_CHARTBOOST_APP_ID_2", "YOUR_CHARTBOOST_APP_SIGNATURE_2", true);
    }

    private void HandledidFinishMoreAppsEvent(string obj)
    {
        
    }

    private void HandledidFinishInterstitialEvent(string obj)
    {
        
    }

    private void HandledidFailToCacheMoreAppsEvent()
    {
        
    }

    private void HandledidFailToCacheInterstitialEvent(string obj)
    {
        
    }

    private void HandledidCacheMoreAppsEvent()
    {
        
    }

    private void HandledidCacheInterstitialEvent(string obj)
    {
        
    }

    private void InitApplifier()
    {
        m_Applifier.gameId = "YOUR_APPLIFIER_GAME_ID";
        m_Applifier.gameObject.SetActive(true);
    }

    private void InitVungle()
    {
        VungleAndroid.init("YOUR_VUNGLE_APP_ID");
    }

    private void HandlevungleViewWillAppearEvent()
    {
    }

    private void HandlevungleViewDidDisappearEvent()
    {
    }

    private void HandlevungleStatusUpdateEvent(Dictionary<string, object> obj)
    {
    }

    private void HandlevungleMoviePlayedEvent(Dictionary<string, object> obj)
    {
    }

    private void ShowChartboost()
    {
        Chartboost.showInterstitial(null);
    }

    private void ShowSponsorPay()
    {
        SponsorPayPluginMonoBehaviour.PluginInstance.LaunchOfferWall(string.Empty);
    }

    private void ShowVungle()
    {
        // Vungle plays only when a video is ready; otherwise nothing shows, but the attempt was
        // still used up.
        if (VungleAndroid.isVideoAvailable() == true)
        {
            VungleAndroid.displayAdvert();
        }
    }

    private void ShowApplifier()
    {
        // Applifier plays only when both checks pass.
        if (ApplifierImpactMobile.canShowCampaigns() == true && ApplifierImpactMobile.canShowImpact() == true)
        {
            ApplifierImpactMobile.showImpact();
        }
    }

    /// <summary>
    /// Downloading starts as soon as the component wakes, separately from Init.
    /// </summary>
    private void Awake()
    {
        StartCoroutine(LoadConfigurationWorker());
    }

    /// <summary>
    /// The loop never ends. It checks every 30 seconds and downloads at most once per 30 minutes.
    /// </summary>
    IEnumerator LoadConfigurationWorker()
    {
        while (true)
        {
            if ((DateTime.UtcNow - m_LastDownloadTime) > TimeSpan.FromMinutes(30))
            {
                // The time is stamped before downloading, so a failed or slow request isn't
                // retried for another 30 minutes.
                m_LastDownloadTime = DateTime.UtcNow;

                // Waiting on the nested coroutine stops a second download from overlapping.
                yield return StartCoroutine(LoadConfiguration());
            }

            yield return new WaitForSeconds(30);
        }
    }

    IEnumerator LoadConfiguration()
    {
        var www = new WWW(m_RemoteConfigUrl);
        yield return www;
        // The old configuration stays in use while the request runs, and it is dropped only once
        // the response arrives.
        m_Configuration = null;

        if (string.IsNullOrEmpty(www.error) && www.text != null)
        {
            // Rows are split on newlines, and only the first non-empty row is used.
            var configurationRows = www.text.Split(ROW_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);
            if (configurationRows.Length > 0)
            {
                try
                {
                    m_Configuration = ParseRow(configurationRows[0]);
                    // Random.Range with ints excludes the upper bound. With a frequency of 4 the
                    // counter starts at 0 to 3, so the first ad comes after 1 to 4 Show calls.
                    m_AdvertisingAttemps[(int)EAdvertisingType.Chartboost] = UnityEngine.Random.Range(0, m_Configuration.Value.FrequencyChb);
                    m_AdvertisingAttemps[(int)EAdvertisingType.SponsorPay] = UnityEngine.Random.Range(0, m_Configuration.Value.FrequencySP);
                }
                catch (Exception ex)
                {
                    Debug.Log(string.Format("CAdvertising.LoadConfiguration Error: {0}", ex.Message));
                }
            }
        }
        else
        {
            // When the request reported no error but returned no text, the log shows "null".
            Debug.Log(string.Format("CAdvertising.LoadConfiguration Error: {0}", www.error == null ? "null" : www.error));
        }
    }

    static readonly char[] ROW_SEPARATOR = new char[] {'\n'};
    static readonly char[] ITEM_SEPARATOR = new char[] { ' ' };

    /// <summary>
    /// The expected row is "&lt;Chartboost frequency&gt; &lt;SponsorPay frequency&gt; &lt;from
    /// date&gt; [&lt;to date&gt;]", separated by spaces. Fewer than three items, or bad numbers or
    /// dates, throw to the caller. To is set only when there are exactly four items, so a fifth
    /// item leaves it null.
    /// </summary>
    AdvertisingConfiguration ParseRow(string configurationRow)
    {
        var items = configurationRow.Split(ITEM_SEPARATOR, StringSplitOptions.RemoveEmptyEntries);

        var frequencyChb = int.Parse(items[0]);
        var frequencySP = int.Parse(items[1]);
        var from = DateTime.ParseExact(items[2], DATE_FORMAT, CultureInfo.InvariantCulture);
        DateTime? to = null;
        if (items.Length == 4)
        {
            to = DateTime.ParseExact(items[3], DATE_FORMAT, CultureInfo.InvariantCulture);
        }
        
        return new AdvertisingConfiguration(frequencyChb, frequencySP, from, to);
    }

    /// <summary>
    /// This holds the parsed configuration; the field is nullable so that "nothing loaded" can be
    /// told apart.
    /// </summary>
    private struct AdvertisingConfiguration
    {
        public int FrequencyChb;
        public int FrequencySP;
        public DateTime From;
        public DateTime? To;

        public AdvertisingConfiguration(int frequencyChb, int frequencySP, DateTime from, DateTime? to)
        {
            FrequencyChb = frequencyChb;
            FrequencySP = frequencySP;
            From = from;
            To = to;
        }

        public bool IsEnabled(DateTime firstLaunch, EAdvertisingType adType)
        {
            // A null To leaves the window open-ended.
            if (firstLaunch >= From && (To == null || (firstLaunch <= To.Value)))
            {
                // A frequency of zero or less turns that type off even inside the window.
                return GetFrequency(adType) > 0;
            }
            return false;
        }

        public int GetFrequency(EAdvertisingType adType)
        {
            switch (adType)
            {
                case EAdvertisingType.Chartboost:
                    return FrequencyChb;
                case EAdvertisingType.SponsorPay:
                    return FrequencySP;
                default:
                    // Only the two known types are mapped. Any other value throws, and the
                    // exception travels out through CanShow to the caller of Show.
                    throw new Exception();
            }
        }
    }

}
