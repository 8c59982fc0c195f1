/*
 * Checks screen navigation with one command sequence per case: the back key returning to the main
 * menu from each screen, the tutorial step skipped before leaving, the difficulty question
 * answered both ways, never show holding after a restart, and the tutorial help button.
 */
using UnityEngine;
using Xunit;

// The back key on each screen, the message box answered, the tutorial's never show and help button.
public class ScreenTests : GameTest
{
    [Theory]
    [InlineData("tap SettingsButton")]
    [InlineData("tap SettingsButton;wait 1;tap ScoreButton")]
    [InlineData("tap ShoulderCareerPlay")]
    [InlineData("tap ShoulderSinglePlay;wait 2;tap DisableTutorialButton")]
    public void BackKeyLeadsToTheMainMenu(string commands)
    {
        Start();
        // Each case is a ';'-separated list of commands, run in order.
        Run(commands.Split(';'));
        // One escape must reach the main menu with no message box; from the board it pauses the
        // game.
        Run("wait 1", "key escape", "wait 1.5");
        Assert.Equal("MainMenu", Screen());
        Assert.Null(MessageBox());
    }

    [Fact]
    public void BackKeyOnTheBoardSkipsTheTutorialStepFirst()
    {
        Start();
        PlaySingle(tutorial: true);
        // With a tutorial step up, the first escape only skips that step; the second leaves the
        // board.
        Run("key escape", "wait 1");
        Assert.Equal("GameBoard", Screen());
        Assert.DoesNotContain("skip", Watch(0.5f));
        Run("key escape", "wait 1.5");
        Assert.Equal("MainMenu", Screen());
    }

    [Fact]
    public void DifficultyChangeOnAPausedGameAsks()
    {
        Start();
        PlaySingle();
        Place(0, EPinchColor.Red);
        // A placed pinch makes the paused game count as in progress, so choosing another
        // difficulty asks first.
        Run("key escape", "wait 1.5", "tap SettingsButton", "wait 1", "tap DifficultyButton1");
        Assert.Equal("Difficulty / A game is in progress. Quit it and change the difficulty?", MessageBox());
        // Cancel keeps button 0 and the paused game.
        Run("tap CancelButton");
        Assert.Contains("DifficultyButton0 (chosen)", Run("show"));
        Assert.Equal(EGameState.Pause, Board.GetGameState());

        // OK on the question applies the new difficulty and ends the game.
        Run("tap DifficultyButton2", "tap OkButton", "wait 1");
        Assert.Contains("DifficultyButton2 (chosen)", Run("show"));
        Assert.Equal(EGameState.None, Board.GetGameState());
    }

    [Fact]
    public void NeverShowEndsTheTutorialsForGood()
    {
        Start();
        PlaySingle(tutorial: true);
        Run("wait 0.5", "tap DisableTutorialButton");
        Assert.DoesNotContain("skip", Watch(1));

        // Never show holds after a restart and also keeps the career screen and level tutorials
        // away.
        Restart();
        Run("tap ShoulderCareerPlay");
        Assert.DoesNotContain("skip", Watch(1));
        Run("tap CareerLevel1", "wait 2");
        Assert.DoesNotContain("skip", Watch(1));
    }

    [Fact]
    public void TutorialHelpButtonOpensTheHelpOnTheMainMenuAndTheTutorialGoesOnAfter()
    {
        Start();
        PlaySingle(tutorial: true);
        // The tutorial's help button opens the main menu with InfoButton checked and the help
        // shown.
        Run("wait 0.5", "tap MainMenuHelpButton", "wait 2");
        Assert.Equal("MainMenu", Screen());
        Assert.Contains("InfoButton (checked)", Run("show"));
        Assert.Contains("TextMoveArea", Shown());

        // Closing the help and continuing lets the tutorial go on, and a full row brings its next
        // step.
        Run("tap InfoButton", "wait 1", "tap ShoulderContinueSingle", "wait 2");
        EPinchColor[] guess = Shifted();
        for (int i = 0; i < guess.Length; i++)
        {
            Place(i, guess[i]);
        }
        Assert.Contains("skip", Watch(6));
    }
}
