/*
 * Sends scores and achievements to the play-games service through PlayGameServices and tracks
 * whether a signed-in session can use it. Init has to run first: it subscribes to the GPGManager
 * events, and the sign-in and sign-out handlers set and clear m_Initialized. Every public action
 * checks IsInitialized, which needs both that flag and a live sign-in; if either is missing, the
 * action returns without doing anything. The game-end check methods turn score, wins, rows and
 * times into EAchievement values. An EAchievement value selects its key string by its position in
 * the enum. Incremental achievements send only the steps not yet recorded by the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CGameCenter : MonoBehaviour {
    private const string m_SingleBestScoresKey = "YOUR_SINGLE_LEADERBOARD_ID";
    private const string m_CareerBestScoresKey = "YOUR_CAREER_LEADERBOARD_ID";
    private const string m_ResetAchievementUrl = "https://www.googleapis.com/games/v1management/achievements/{0}/reset";
    private const string m_ResetAllAchievementsUrl = "https://www.googleapis.com/games/v1management/achievements/reset";
    /// <summary>
    /// The order here has to match the order of EAchievement, because GetAchievementKey indexes
    /// this array with the enum value cast to int. There are 25 keys for the 25 enum values.
    /// </summary>
    private static readonly string[] m_AchievementKeys = new string[] {
        "YOUR_ACHIEVEMENT_ID_01",
        "YOUR_ACHIEVEMENT_ID_02",
        "YOUR_ACHIEVEMENT_ID_03",
        "YOUR_ACHIEVEMENT_ID_04",
        "YOUR_ACHIEVEMENT_ID_05",
        "YOUR_ACHIEVEMENT_ID_06",
        "YOUR_ACHIEVEMENT_ID_07",
        "YOUR_ACHIEVEMENT_ID_08",
        "YOUR_ACHIEVEMENT_ID_09",
        "YOUR_ACHIEVEMENT_ID_10",
        "YOUR_ACHIEVEMENT_ID_11",
        "YOUR_ACHIEVEMENT_ID_12",
        "YOUR_ACHIEVEMENT_ID_13",
        "YOUR_ACHIEVEMENT_ID_14",
        "YOUR_ACHIEVEMENT_ID_15",
        "YOUR_ACHIEVEMENT_ID_16",
        "YOUR_ACHIEVEMENT_ID_17",
        "YOUR_ACHIEVEMENT_ID_18",
        "YOUR_ACHIEVEMENT_ID_19",
        "YOUR_ACHIEVEMENT_ID_20",
        "YOUR_ACHIEVEMENT_ID_21",
        "YOUR_ACHIEVEMENT_ID_22",
        "YOUR_ACHIEVEMENT_ID_23",
        "YOUR_ACHIEVEMENT_ID_24",
        "YOUR_ACHIEVEMENT_ID_25"
    };
    /// <summary>
    /// Set when the success event fires or when Init finds an existing sign-in, and cleared by the
    /// sign-out event.
    /// </summary>
    private bool m_Initialized;
    /// <summary>
    /// Each call adds every handler again, so Init is meant to run once per instance.
    /// </summary>
    public void Init() {
        // A session that is already signed in counts as ready here, without waiting for the
        // authentication success event.
        if (PlayGameServices.isSignedIn()) {
            m_Initialized = true;
        }
        GPGManager.authenticationSucceededEvent += HandleGPGManagerauthenticationSucceededEvent;
        GPGManager.userSignedOutEvent += OnGPGUserSignedOut;
        GPGManager.incrementAchievementFailedEvent += HandleGPGManagerincrementAchievementFailedEvent;
        GPGManager.submitScoreFailedEvent += HandleGPGManagersubmitScoreFailedEvent;
        GPGManager.unlockAchievementFailedEvent += HandleGPGManagerunlockAchievementFailedEvent;
        GPGManager.authenticationFailedEvent += HandleGPGManagerauthenticationFailedEvent;
        GPGManager.incrementAchievementSucceededEvent += HandleGPGManagerincrementAchievementSucceededEvent;
        GPGManager.submitScoreSucceededEvent += HandleGPGManagersubmitScoreSucceededEvent;
        GPGManager.unlockAchievementSucceededEvent += HandleGPGManagerunlockAchievementSucceededEvent;
    }
    /// <summary>
    /// Asks for sign-in only when none is active. The outcome arrives later through the events
    /// wired in Init.
    /// </summary>
    public void Authenticate() {
        if (!PlayGameServices.isSignedIn()) {
            PlayGameServices.authenticate();
        }
    }
    private void HandleGPGManagerunlockAchievementSucceededEvent(string arg1, bool arg2) {
    }
    private void HandleGPGManagersubmitScoreSucceededEvent(string arg1, Dictionary<string, object> arg2) {
    }
    private void HandleGPGManagerincrementAchievementSucceededEvent(string arg1, bool arg2) {
    }
    private void HandleGPGManagerauthenticationFailedEvent(string obj) {
    }
    private void HandleGPGManagerunlockAchievementFailedEvent(string arg1, string arg2) {
    }
    private void HandleGPGManagersubmitScoreFailedEvent(string arg1, string arg2) {
    }
    private void HandleGPGManagerincrementAchievementFailedEvent(string arg1, string arg2) {
    }
    private void HandleGPGManagerauthenticationSucceededEvent(string obj) {
        m_Initialized = true;
    }
    private void OnGPGUserSignedOut() {
        m_Initialized = false;
    }
    /// <summary>
    /// Both conditions are required. When this returns false, every show, save and check method
    /// below does nothing.
    /// </summary>
    public bool IsInitialized() {
        return m_Initialized && PlayGameServices.isSignedIn();
    }
    public void ShowAchievements() {
        if (!IsInitialized()) {
            return;
        }
        PlayGameServices.showAchievements();
    }
    public void ShowLeaderboards() {
        if (!IsInitialized()) {
            return;
        }
        PlayGameServices.showLeaderboards();
    }
    public void ResetAchievements() {
        if (!IsInitialized()) {
            return;
        }
        ResetAchievementsAndroid();
    }
    /// <summary>
    /// Giving WWW a WWWForm makes it send a POST to the reset-all address. WaitForRequest then runs
    /// the request as a coroutine on this component.
    /// </summary>
    private void ResetAchievementsAndroid() {
        WWWForm form = new WWWForm();
        WWW wwwRequest = new WWW(m_ResetAllAchievementsUrl, form);
        StartCoroutine(WaitForRequest(wwwRequest));
    }
    private void ResetAchievementAndroid(EAchievement achievement) {
    }
    private IEnumerator WaitForRequest(WWW www) {
        // Suspends the coroutine until the request has finished.
        yield return www;
        if (www.error == null) {
        }
    }
    /// <summary>
    /// Normal games go to the single leaderboard and career games to the career leaderboard. Any
    /// other game type throws.
    /// </summary>
    public void SaveScore(EGameType gameType, int score) {
        if (!IsInitialized()) {
            return;
        }
        string key;
        switch (gameType) {
        case EGameType.Normal:
            key = m_SingleBestScoresKey;
            break;
        case EGameType.Career:
            key = m_CareerBestScoresKey;
            break;
        default:
            throw new Exception();
        }
        PlayGameServices.submitScore(key, score);
    }
    public void SaveAchievement(EAchievement achievement) {
        if (!IsInitialized()) {
            return;
        }
        string achievementKey = GetAchievementKey(achievement);
        PlayGameServices.unlockAchievement(achievementKey, true);
    }
    /// <summary>
    /// Reads all achievement metadata, finds the entry whose id matches the key, and sends only the
    /// difference between the steps. For example, with 3 steps recorded and currentStep 5, it sends
    /// an increment of 2. With currentStep 3 or less it sends nothing. If no entry matches, nothing
    /// is sent.
    /// </summary>
    public void SaveAchievement(EAchievement achievement, int currentStep, int totalSteps) {
        if (!IsInitialized()) {
            return;
        }
        string achievementKey = GetAchievementKey(achievement);
        List<GPGAchievementMetadata> allAchievementMetadata = PlayGameServices.getAllAchievementMetadata();
        foreach (GPGAchievementMetadata metadata in allAchievementMetadata) {
            if (metadata.achievementId == achievementKey) {
                if (currentStep > metadata.completedSteps) {
                    PlayGameServices.incrementAchievement(achievementKey, currentStep - metadata.completedSteps);
                }
                break;
            }
        }
    }
    /// <summary>
    /// The score thresholds add up: a score of 230000 unlocks both Challenger and Teammate. The
    /// win-count achievements get progress only while winGames is within their step total, so 7
    /// wins skips Innovator and reports 7 to Inventor and Mastermind. Rows use exact equality, so
    /// at most one of the six row achievements unlocks per game.
    /// </summary>
    public void CheckGameEndAchievements(int score, int gameTime, int winGames, int winGamesInARow, int rows, EGameDifficulty gameDifficulty) {
        if (!IsInitialized()) {
            return;
        }
        if (score >= 200000) {
            SaveAchievement(EAchievement.TeslasChallenger);
        }
        if (score >= 225000) {
            SaveAchievement(EAchievement.TeslasTeammate);
        }
        if (score >= 250000) {
            SaveAchievement(EAchievement.TeslasSuccessor);
        }
        if (winGames == 1) {
            SaveAchievement(EAchievement.WelcomePlug);
        }
        if (winGames <= 5) {
            SaveAchievement(EAchievement.Innovator, winGames, 5);
        }
        if (winGames <= 10) {
            SaveAchievement(EAchievement.Inventor, winGames, 10);
        }
        if (winGames <= 25) {
            SaveAchievement(EAchievement.Mastermind, winGames, 25);
        }
        if (rows == 6) {
            SaveAchievement(EAchievement.GoodCodeBreaker);
        }
        if (rows == 5) {
            SaveAchievement(EAchievement.GreatCodeBreaker);
        }
        if (rows == 4) {
            SaveAchievement(EAchievement.ExcellentCodeBreaker);
        }
        if (rows == 3) {
            SaveAchievement(EAchievement.FantasticCodeBreaker);
        }
        if (rows == 2) {
            SaveAchievement(EAchievement.GeniusCodeBreaker);
        }
        if (rows == 1) {
            SaveAchievement(EAchievement.LuckyBreaker);
        }
        // Only one of the three minute achievements can match, because each is tied to a different
        // difficulty.
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Easy) {
            SaveAchievement(EAchievement.EasyRushMinute);
        }
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Medium) {
            SaveAchievement(EAchievement.NormalRushMinute);
        }
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Hard) {
            SaveAchievement(EAchievement.HardRushMinute);
        }
        // Unlocks only at exactly five wins in a row. A streak that jumps past five in one report
        // does not count.
        if (winGamesInARow == 5) {
            SaveAchievement(EAchievement.ThinkingMachine);
        }
    }
    /// <summary>
    /// All five achievements get the same percentage as their step count. For example, 30 percent
    /// against 10 recorded steps on DrowsyCity sends an increment of 20.
    /// </summary>
    public void CheckGameEndCareerAchievements(int careerPercentsComplete) {
        if (!IsInitialized()) {
            return;
        }
        SaveAchievement(EAchievement.SleepyHomestead, careerPercentsComplete, 20);
        SaveAchievement(EAchievement.DreamingVillage, careerPercentsComplete, 40);
        SaveAchievement(EAchievement.AwakeningTown, careerPercentsComplete, 60);
        SaveAchievement(EAchievement.DrowsyCity, careerPercentsComplete, 80);
        SaveAchievement(EAchievement.RushingMetropole, careerPercentsComplete, 100);
    }
    /// <summary>
    /// The time limit grows with difficulty: 3 for Easy, 4 for Medium and 5 for Hard. Only the
    /// achievement for the current difficulty can unlock.
    /// </summary>
    public void CheckFirstRowAchievements(int rowTime, EGameDifficulty gameDifficulty) {
        if (!IsInitialized()) {
            return;
        }
        if (rowTime <= 3 && gameDifficulty == EGameDifficulty.Easy) {
            SaveAchievement(EAchievement.EasyLightningMind);
        }
        if (rowTime <= 4 && gameDifficulty == EGameDifficulty.Medium) {
            SaveAchievement(EAchievement.NormalLightningMind);
        }
        if (rowTime <= 5 && gameDifficulty == EGameDifficulty.Hard) {
            SaveAchievement(EAchievement.HardLightningMind);
        }
    }
    /// <summary>
    /// The array is indexed directly, with no range check. An enum value outside the array throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static string GetAchievementKey(EAchievement achievement) {
        return m_AchievementKeys[(int)achievement];
    }
    /// <summary>
    /// Does the reverse lookup by linear search. A key that is not in the array throws.
    /// </summary>
    private EAchievement GetAchievementByKey(string achievementKey) {
        for (int i = 0; i < m_AchievementKeys.Length; i++) {
            if (m_AchievementKeys[i] == achievementKey) {
                return (EAchievement)i;
            }
        }
        throw new Exception();
    }
    /// <summary>
    /// The position of each value is what pairs it with m_AchievementKeys.
    /// </summary>
    public enum EAchievement {
        TeslasChallenger,
        TeslasTeammate,
        TeslasSuccessor,
        WelcomePlug,
        Innovator,
        Inventor,
        Mastermind,
        GoodCodeBreaker,
        GreatCodeBreaker,
        ExcellentCodeBreaker,
        FantasticCodeBreaker,
        GeniusCodeBreaker,
        LuckyBreaker,
        EasyRushMinute,
        NormalRushMinute,
        HardRushMinute,
        ThinkingMachine,
        EasyLightningMind,
        NormalLightningMind,
        HardLightningMind,
        SleepyHomestead,
        DreamingVillage,
        AwakeningTown,
        DrowsyCity,
        RushingMetropole
    }
}
