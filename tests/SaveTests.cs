/*
 * Checks, for each way the app can be put away, that a running board game is written to the
 * SaveGame preference, and that after no-save nothing is there.
 */
using UnityEngine;
using Xunit;

// The SavedGame string: written by GameLogic when the app pauses, loses focus or quits (not with no-save); Job09 loads it.
public class SaveTests : GameTest
{
    [Theory]
    [InlineData("pause", false)]
    [InlineData("focus", false)]
    [InlineData("quit", false)]
    [InlineData("pause", true)]
    [InlineData("focus", true)]
    public void GameIsSavedWhenTheAppPausesLosesFocusOrQuitsUnlessNoSave(string how, bool noSave)
    {
        Start();
        // A first pause and resume makes sure a save exists before NoSaveButton, so a missing key
        // afterwards shows that no-save removed it and that no later save was written.
        Run("pause", "resume");
        Assert.True(PlayerPrefs.HasKey("SaveGame"));
        if (noSave)
        {
            Run("tap SettingsButton", "wait 1", "tap NoSaveButton", "key escape", "wait 1");
        }
        PlaySingle();
        // Pause and focus loss go through the engine host calls; quit is a Run command, and it has
        // no no-save case.
        if (how == "pause")
        {
            EngineHost.ApplicationPause(true);
        }
        else if (how == "focus")
        {
            EngineHost.ApplicationFocus(false);
        }
        else
        {
            Run(how);
        }
        Assert.Equal(!noSave, PlayerPrefs.HasKey("SaveGame"));
        // The marker is the board state the test expects in the save while a game is being played.
        Assert.Equal(!noSave, PlayerPrefs.GetString("SaveGame").Contains("GameBoardState:1;"));
    }
}
