// Stand-ins for Prime31's Google Play Games plugin (PlayGameServices, GPGManager) and Google Play billing (GoogleIAB):
// in-memory, nothing is sent; sign-in always succeeds, a purchase is never paid (only a test grants a product).
using System;
using System.Collections.Generic;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

public class GPGAchievementMetadata
{
    public string achievementId;
    public int completedSteps;
}

public static class GPGManager
{
    public static event Action<string> authenticationSucceededEvent;
    public static event Action<string> authenticationFailedEvent;
    public static event Action userSignedOutEvent;
    public static event Action<string, bool> unlockAchievementSucceededEvent;
    public static event Action<string, string> unlockAchievementFailedEvent;
    public static event Action<string, bool> incrementAchievementSucceededEvent;
    public static event Action<string, string> incrementAchievementFailedEvent;
    public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
    public static event Action<string, string> submitScoreFailedEvent;

    internal static void AuthenticationSucceeded(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
    internal static void UnlockAchievementSucceeded(string id, bool newlyUnlocked) { unlockAchievementSucceededEvent?.Invoke(id, newlyUnlocked); }
    internal static void UnlockAchievementFailed(string id, string error) { unlockAchievementFailedEvent?.Invoke(id, error); }
    internal static void IncrementAchievementSucceeded(string id, bool newlyUnlocked) { incrementAchievementSucceededEvent?.Invoke(id, newlyUnlocked); }
    internal static void IncrementAchievementFailed(string id, string error) { incrementAchievementFailedEvent?.Invoke(id, error); }
    internal static void SubmitScoreSucceeded(string id, Dictionary<string, object> data) { submitScoreSucceededEvent?.Invoke(id, data); }
    internal static void SubmitScoreFailed(string id, string error) { submitScoreFailedEvent?.Invoke(id, error); }

    internal static void Reset()
    {
        authenticationSucceededEvent = null;
        unlockAchievementSucceededEvent = null;
        unlockAchievementFailedEvent = null;
        incrementAchievementSucceededEvent = null;
        incrementAchievementFailedEvent = null;
        submitScoreSucceededEvent = null;
        submitScoreFailedEvent = null;
    }
}

// Holds the game's achievements (CGameCenter's ids) with their completed steps.
public static class PlayGameServices
{
    static bool s_SignedIn;
    static List<GPGAchievementMetadata> s_Achievements;

    public static bool isSignedIn() { return s_SignedIn; }

    public static void authenticate()
    {
        s_SignedIn = true;
        Debug.Log("PlayGameServices: signed in");
        GPGManager.AuthenticationSucceeded("player");
    }

    public static void showAchievements() { Debug.Log("PlayGameServices: achievements shown"); }
    public static void showLeaderboards() { Debug.Log("PlayGameServices: leaderboards shown"); }

    /// <summary>
    /// A fixed list of 25 ids with no steps, built on first call; the real plugin returns the
    /// achievements set up for the game on Google Play.
    /// </summary>
    public static List<GPGAchievementMetadata> getAllAchievementMetadata()
    {
        if (s_Achievements == null)
        {
            s_Achievements = new List<GPGAchievementMetadata>();
            for (int i = 1; i <= 25; i++)
            {
                s_Achievements.Add(new GPGAchievementMetadata { achievementId = "YOUR_ACHIEVEMENT_ID_" + i.ToString("00") });
            }
        }
        return new List<GPGAchievementMetadata>(s_Achievements);
    }

    static GPGAchievementMetadata Find(string id)
    {
        return s_SignedIn ? getAllAchievementMetadata().Find(a => a.achievementId == id) : null;
    }

    public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
    {
        GPGAchievementMetadata a = Find(achievementId);
        if (a == null)
        {
            GPGManager.UnlockAchievementFailed(achievementId, s_SignedIn ? "unknown achievement" : "not signed in");
            return;
        }
        Debug.Log("PlayGameServices: achievement '" + achievementId + "' unlocked");
        GPGManager.UnlockAchievementSucceeded(achievementId, true);
    }

    public static void incrementAchievement(string achievementId, int numSteps)
    {
        GPGAchievementMetadata a = Find(achievementId);
        if (a == null)
        {
            GPGManager.IncrementAchievementFailed(achievementId, s_SignedIn ? "unknown achievement" : "not signed in");
            return;
        }
        a.completedSteps += numSteps;
        Debug.Log("PlayGameServices: achievement '" + achievementId + "' at " + a.completedSteps + " steps");
        GPGManager.IncrementAchievementSucceeded(achievementId, false);
    }

    public static void submitScore(string leaderboardId, long score)
    {
        if (!s_SignedIn)
        {
            GPGManager.SubmitScoreFailed(leaderboardId, "not signed in");
            return;
        }
        Debug.Log("PlayGameServices: score " + score + " submitted to '" + leaderboardId + "'");
        GPGManager.SubmitScoreSucceeded(leaderboardId, new Dictionary<string, object> { { "score", score } });
    }

    internal static void Reset()
    {
        s_SignedIn = false;
        s_Achievements = null;
        GPGManager.Reset();
    }
}

public class GooglePurchase
{
    public string productId;
}

public static class GoogleIABManager
{
    public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;

    internal static void QueryInventorySucceeded(List<GooglePurchase> purchases) { queryInventorySucceededEvent?.Invoke(purchases); }
    internal static void PurchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void ConsumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }

    internal static void Reset()
    {
        queryInventorySucceededEvent = null;
        purchaseSucceededEvent = null;
        consumePurchaseSucceededEvent = null;
    }
}

// Events are raised synchronously.
public static class GoogleIAB
{
    static readonly HashSet<string> s_Owned = new HashSet<string>();

    /// <summary>
    /// Empty here, so the key is ignored; Google Play billing uses the app's public key to check
    /// purchase signatures.
    /// </summary>
    public static void init(string publicKey)
    {
    }

    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> owned = new List<GooglePurchase>();
        foreach (string sku in skus)
        {
            if (s_Owned.Contains(sku))
            {
                owned.Add(new GooglePurchase { productId = sku });
            }
        }
        GoogleIABManager.QueryInventorySucceeded(owned);
    }

    /// <summary>
    /// Raises no event here, neither success nor failure; only GrantForTest makes a product owned
    /// and raises purchaseSucceededEvent.
    /// </summary>
    public static void purchaseProduct(string sku)
    {
        Debug.Log("GoogleIAB: purchase of '" + sku + "' not paid");
    }

    public static void consumeProduct(string sku)
    {
        if (s_Owned.Remove(sku))
        {
            Debug.Log("GoogleIAB: '" + sku + "' consumed");
            GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase { productId = sku });
        }
    }

    // Test only: makes the product owned as if paid.
    internal static void GrantForTest(string sku)
    {
        s_Owned.Add(sku);
        GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
    }

    internal static void Reset()
    {
        s_Owned.Clear();
        GoogleIABManager.Reset();
    }
}
