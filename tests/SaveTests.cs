using UnityEngine;
using Xunit;

// The SavedGame string: written by GameLogic when the app pauses or quits (not with no-save), loaded at start.
public class SaveTests : GameTest
{
    [Fact]
    public void EverythingSavedIsLoadedBackAndSavedTheSame()
    {
        Start();
        PlaySingle();
        Guess(Code());
        Run("key escape", "wait 1.5", "tap ShoulderCareerPlay", "wait 1", "tap CareerLevel1", "wait 2");
        Guess(Code());
        Run("key escape", "wait 1.5", "tap SettingsButton", "wait 1", "tap DifficultyButton1",
            "drag MusicVolume MusicVolumeTrack", "drag SfxVolume -200,-140", "tap BackButton", "wait 1");
        PlaySingle();
        Guess(Shifted());
        Place(0, Code()[0]);
        Run("key escape", "wait 1.5", "pause");
        string saved = PlayerPrefs.GetString("SaveGame");

        Restart();
        Run("pause");
        Assert.Equal(saved, PlayerPrefs.GetString("SaveGame"));

        SavedGame game = new SavedGame();
        game.Load(saved);
        Assert.Equal(EGameDifficulty.Medium, game.Settings.GameDifficulty);
        Assert.Equal(new[] { 0.5f, 0f }, new[] { game.Settings.MusicVolume, game.Settings.SfxVolume });
        Assert.Single(game.Settings.TopScores[EGameDifficulty.Easy]);
        Assert.Equal(new[] { 2, 2 }, new[] { game.Settings.WinGames, game.Settings.WinGamesInARow });
        Assert.False(game.Settings.TutorialGameEnabled || game.Settings.TutorialCareerEnabled);
        Assert.Equal(new[] { 0, 1 }, game.Career.CompletedLevels);
        Assert.True(game.Career.Score > 0);
        Assert.Equal(EGameBoardState.IN_GAME, game.GameData.GameBoardState);
        Assert.Equal(EGameType.Normal, game.GameData.GameType);
        Assert.Equal(1, game.GameData.ActiveRow);
        Assert.Equal(game.GameData.Hidden[0], game.GameData.PinchGrid[1][0]);
    }

    [Theory]
    [InlineData("pause", false)]
    [InlineData("quit", false)]
    [InlineData("pause", true)]
    public void GameIsSavedWhenTheAppPausesOrQuitsUnlessNoSave(string command, bool noSave)
    {
        Start();
        Run("pause", "resume");
        Assert.True(PlayerPrefs.HasKey("SaveGame"));
        if (noSave)
        {
            Run("tap SettingsButton", "wait 1", "tap NoSaveButton", "key escape", "wait 1");
        }
        PlaySingle();
        Run(command);
        Assert.Equal(!noSave, PlayerPrefs.HasKey("SaveGame"));
        Assert.Equal(!noSave, PlayerPrefs.GetString("SaveGame").Contains("GameBoardState:1;"));
    }
}
