using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CGameCenter : MonoBehaviour {
    private const string m_SingleBestScoresKey = "YOUR_SINGLE_LEADERBOARD_ID";
    private const string m_CareerBestScoresKey = "YOUR_CAREER_LEADERBOARD_ID";
    private const string m_ResetAchievementUrl = "https://www.googleapis.com/games/v1management/achievements/{0}/reset";
    private const string m_ResetAllAchievementsUrl = "https://www.googleapis.com/games/v1management/achievements/reset";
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
    private bool m_Initialized;
    public CGameCenter() {
    }
    public void Init() {
        if (PlayGameServices.isSignedIn()) {
            m_Initialized = true;
        }
        GPGManager.authenticationSucceededEvent += new Action<string>(HandleGPGManagerauthenticationSucceededEvent);
        GPGManager.userSignedOutEvent += new Action(OnGPGUserSignedOut);
        GPGManager.incrementAchievementFailedEvent += new Action<string, string>(HandleGPGManagerincrementAchievementFailedEvent);
        GPGManager.submitScoreFailedEvent += new Action<string, string>(HandleGPGManagersubmitScoreFailedEvent);
        GPGManager.unlockAchievementFailedEvent += new Action<string, string>(HandleGPGManagerunlockAchievementFailedEvent);
        GPGManager.authenticationFailedEvent += new Action<string>(HandleGPGManagerauthenticationFailedEvent);
        GPGManager.incrementAchievementSucceededEvent += new Action<string, bool>(HandleGPGManagerincrementAchievementSucceededEvent);
        GPGManager.submitScoreSucceededEvent += new Action<string, Dictionary<string, object>>(HandleGPGManagersubmitScoreSucceededEvent);
        GPGManager.unlockAchievementSucceededEvent += new Action<string, bool>(HandleGPGManagerunlockAchievementSucceededEvent);
    }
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
    public bool IsInitialized() {
        bool flag = PlayGameServices.isSignedIn();
        return m_Initialized && flag;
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
    private void ResetAchievementsAndroid() {
        WWWForm wWWForm = new WWWForm();
        WWW wwwRequest = new WWW("https://www.googleapis.com/games/v1management/achievements/reset", wWWForm);
        StartCoroutine(WaitForRequest(wwwRequest));
    }
    private void ResetAchievementAndroid(CGameCenter.EAchievement achievement) {
    }
    private IEnumerator WaitForRequest(WWW www) {
        yield return www;
        if (www.error == null) {
        }
    }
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
    public void SaveAchievement(CGameCenter.EAchievement achievement) {
        if (!IsInitialized()) {
            return;
        }
        string achievementKey = GetAchievementKey(achievement);
        PlayGameServices.unlockAchievement(achievementKey, true);
    }
    public void SaveAchievement(CGameCenter.EAchievement achievement, int currentStep, int totalSteps) {
        if (!IsInitialized()) {
            return;
        }
        string achievementKey = GetAchievementKey(achievement);
        List<GPGAchievementMetadata> allAchievementMetadata = PlayGameServices.getAllAchievementMetadata();
        foreach (GPGAchievementMetadata item in allAchievementMetadata) {
            if (item.achievementId == achievementKey) {
                int num = (int)item.completedSteps;
                if (currentStep > num) {
                    PlayGameServices.incrementAchievement(achievementKey, currentStep - num);
                }
                break;
            }
        }
    }
    public void CheckGameEndAchievements(int score, int gameTime, int winGames, int winGamesInARow, int rows, EGameDifficulty gameDifficulty) {
        if (!IsInitialized()) {
            return;
        }
        if (score >= 200000) {
            SaveAchievement(CGameCenter.EAchievement.TeslasChallenger);
        }
        if (score >= 225000) {
            SaveAchievement(CGameCenter.EAchievement.TeslasTeammate);
        }
        if (score >= 250000) {
            SaveAchievement(CGameCenter.EAchievement.TeslasSuccessor);
        }
        if (winGames == 1) {
            SaveAchievement(CGameCenter.EAchievement.WelcomePlug);
        }
        if (winGames <= 5) {
            SaveAchievement(CGameCenter.EAchievement.Innovator, winGames, 5);
        }
        if (winGames <= 10) {
            SaveAchievement(CGameCenter.EAchievement.Inventor, winGames, 10);
        }
        if (winGames <= 25) {
            SaveAchievement(CGameCenter.EAchievement.Mastermind, winGames, 25);
        }
        if (rows == 6) {
            SaveAchievement(CGameCenter.EAchievement.GoodCodeBreaker);
        }
        if (rows == 5) {
            SaveAchievement(CGameCenter.EAchievement.GreatCodeBreaker);
        }
        if (rows == 4) {
            SaveAchievement(CGameCenter.EAchievement.ExcellentCodeBreaker);
        }
        if (rows == 3) {
            SaveAchievement(CGameCenter.EAchievement.FantasticCodeBreaker);
        }
        if (rows == 2) {
            SaveAchievement(CGameCenter.EAchievement.GeniusCodeBreaker);
        }
        if (rows == 1) {
            SaveAchievement(CGameCenter.EAchievement.LuckyBreaker);
        }
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Easy) {
            SaveAchievement(CGameCenter.EAchievement.EasyRushMinute);
        }
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Medium) {
            SaveAchievement(CGameCenter.EAchievement.NormalRushMinute);
        }
        if (gameTime <= 60 && gameDifficulty == EGameDifficulty.Hard) {
            SaveAchievement(CGameCenter.EAchievement.HardRushMinute);
        }
        if (winGamesInARow == 5) {
            SaveAchievement(CGameCenter.EAchievement.ThinkingMachine);
        }
    }
    public void CheckGameEndCareerAchievements(int careerPercentsComplete) {
        if (!IsInitialized()) {
            return;
        }
        SaveAchievement(CGameCenter.EAchievement.SleepyHomestead, careerPercentsComplete, 20);
        SaveAchievement(CGameCenter.EAchievement.DreamingVillage, careerPercentsComplete, 40);
        SaveAchievement(CGameCenter.EAchievement.AwakeningTown, careerPercentsComplete, 60);
        SaveAchievement(CGameCenter.EAchievement.DrowsyCity, careerPercentsComplete, 80);
        SaveAchievement(CGameCenter.EAchievement.RushingMetropole, careerPercentsComplete, 100);
    }
    public void CheckFirstRowAchievements(int rowTime, EGameDifficulty gameDifficulty) {
        if (!IsInitialized()) {
            return;
        }
        if (rowTime <= 3 && gameDifficulty == EGameDifficulty.Easy) {
            SaveAchievement(CGameCenter.EAchievement.EasyLightningMind);
        }
        if (rowTime <= 4 && gameDifficulty == EGameDifficulty.Medium) {
            SaveAchievement(CGameCenter.EAchievement.NormalLightningMind);
        }
        if (rowTime <= 5 && gameDifficulty == EGameDifficulty.Hard) {
            SaveAchievement(CGameCenter.EAchievement.HardLightningMind);
        }
    }
    private static string GetAchievementKey(CGameCenter.EAchievement achievement) {
        return m_AchievementKeys[(int)achievement];
    }
    private CGameCenter.EAchievement GetAchievementByKey(string achievementKey) {
        for (int i = 0; i < m_AchievementKeys.Length; i++) {
            if (m_AchievementKeys[i] == achievementKey) {
                return (CGameCenter.EAchievement)i;
            }
        }
        throw new Exception();
    }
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
