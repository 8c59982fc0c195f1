/*
 * Each test starts from a save edited to light the chosen career levels with both tutorials off,
 * opens the career map and plays it with tap, drag and wait commands. Outcomes are read from the
 * map's components (a path's lit state, a level's touchable flag), the show command's lines and
 * the message box text. WinLevel plays a level with the hidden code and walks back through the end
 * screen and the continue shoulder to the map.
 */
using UnityEngine;
using Xunit;

// The career map (CareerStart, CareerLevel1..5; Path0..6 join 0-1 Easy, 0-2 Hard, 1-2 Medium, 1-3, 2-4, 3-5, 4-5):
// paths (a won level no longer playable), difficulties, erasing, a level chosen while another is in play, the end at 100 %.
public class CareerTests : GameTest
{
    // Started on a saved career with these levels lit and the tutorials off; the career screen up.
    private void OpenCareer(params int[] lit)
    {
        // EditSave relaunches the app on the edited save, so the lit levels and tutorial flags are
        // loaded at start, before the career screen opens.
        Start();
        EditSave(s =>
        {
            s.Career.CompletedLevels = lit;
            s.Settings.TutorialCareerEnabled = s.Settings.TutorialGameEnabled = false;
        });
        Run("tap ShoulderCareerPlay", "wait 1");
    }

    // The level played and won, and the map back.
    private void WinLevel(int level)
    {
        Run("tap CareerLevel" + level, "wait 2");
        Guess(Code());
        Run("wait 10", "tap EndGameButton", "wait 1", "tap ContinueShoulder", "wait 3");
    }

    private static bool PathLit(int path)
    {
        // The path is looked up by its scene name, Path0 to Path6.
        return GameObject.Find("Path" + path).GetComponent<CCareerLevelPath>().IsActive();
    }

    /// <summary>
    /// Level 2 is joined to the start by Path1 (Hard) and to level 1 by Path2 (Medium). With only
    /// the start lit, Path1 is the only lit path and the level plays Hard; with level 1 lit as
    /// well, Medium is the lower of the two.
    /// </summary>
    [Theory]
    [InlineData(new[] { 0 }, EGameDifficulty.Hard)]
    [InlineData(new[] { 0, 1 }, EGameDifficulty.Medium)]
    public void LevelIsPlayedAtTheLowestDifficultyOfItsLitPaths(int[] lit, EGameDifficulty difficulty)
    {
        OpenCareer(lit);
        Run("tap CareerLevel2", "wait 2");
        Assert.Equal("GameBoard", Screen());
        Assert.Equal(EGameType.Career, Board.GetGameType());
        Assert.Equal(difficulty, Board.GetDifficulty());
    }

    [Fact]
    public void PathsLightBetweenLitLevelsAndOnlyDarkNeighboursArePlayable()
    {
        // With 0, 1 and 2 lit, Path0, Path1 and Path2 have both ends lit and light up; the others
        // don't. Levels 3 and 4 are dark neighbours of lit levels, so only they are touchable;
        // level 5 borders only dark levels.
        OpenCareer(0, 1, 2);
        Assert.Equal(new[] { true, true, true, false, false, false, false },
            new[] { PathLit(0), PathLit(1), PathLit(2), PathLit(3), PathLit(4), PathLit(5), PathLit(6) });
        bool[] playable = new bool[6];
        for (int i = 0; i < 6; i++)
        {
            playable[i] = Career.m_CareerLevels[i].GetComponent<CTouchCollider>().m_Touchable;
        }
        Assert.Equal(new[] { false, false, false, true, true, false }, playable);

        // Tapping a level that is already lit doesn't leave the career screen.
        Run("tap CareerLevel1", "wait 2");
        Assert.Equal("Career", Screen());

        // After level 3 is won it is lit, so tapping it no longer starts a game.
        Run("drag TouchArea 300,0", "wait 2");
        WinLevel(3);
        Run("tap CareerLevel3", "wait 2");
        Assert.Equal("Career", Screen());
        Assert.True(Career.m_CareerLevels[3].IsActive());
    }

    [Fact]
    public void EraseAsksFirstThenDarkensTheCareerAndQuitsItsGame()
    {
        OpenCareer(0, 1);
        // A career game is started on level 2 and left through the menu, so that the erase has a
        // game in play to quit.
        Run("tap CareerLevel2", "wait 2", "key escape", "wait 1.5", "tap SettingsButton", "wait 1", "tap CareerButton", "wait 1");
        Run("tap InfoButton", "wait 1", "tap EraseButton");
        Assert.Equal("Erase career / Do you really want to erase your career?", MessageBox());
        Run("tap CancelButton", "wait 2");
        // Cancel keeps the career: with level 1 of the five lit, the percentage stays at 20.
        Assert.Contains("Percents 20", Run("show"));

        // After OK, level 1 and Path0 go dark while the start stays lit, and the board's game is
        // ended. A second tap on erase, with nothing left to erase, opens no message box.
        Run("tap EraseButton", "tap OkButton", "wait 2");
        Assert.Contains("Percents 0, Score 0", Run("show"));
        Assert.False(Career.m_CareerLevels[1].IsActive());
        Assert.True(Career.m_CareerStart.IsActive());
        Assert.False(PathLit(0));
        Assert.Equal(EGameState.None, Board.GetGameState());
        Run("tap EraseButton");
        Assert.Null(MessageBox());
    }

    [Fact]
    public void LevelChosenWhileAnotherIsInPlayAsksFirstAndQuitCareerEndsIt()
    {
        OpenCareer(0);
        // A game is left running on level 1 before level 2 is chosen from the map, which is what
        // makes the map ask first.
        Run("tap CareerLevel1", "wait 2", "key escape", "wait 1.5", "tap SettingsButton", "wait 1", "tap CareerButton", "wait 1");
        Run("drag TouchArea -300,0", "wait 2", "tap CareerLevel2");
        Assert.Equal("Career level / A game is in progress. Quit it and play this level?", MessageBox());
        Run("tap CancelButton", "wait 2");
        Assert.Equal("Career", Screen());

        // After OK, level 2 is played Hard, since only Path1 from the start leads to it.
        Run("tap CareerLevel2", "tap OkButton", "wait 2");
        Assert.Equal("GameBoard", Screen());
        Assert.Equal(EGameDifficulty.Hard, Board.GetDifficulty());

        // Quitting the career ends the game without winning, so level 2 stays dark.
        Run("key escape", "wait 1.5", "tap ShoulderQuitCareer", "wait 1");
        Assert.Equal(EGameState.None, Board.GetGameState());
        Assert.Contains("ShoulderCareerPlay", Shown());
        Assert.False(Career.m_CareerLevels[2].IsActive());
    }

    [Fact]
    public void LastLevelWonCongratulatesWithBlinkingBulbs()
    {
        // Every other level is lit, so winning level 1 completes the five levels at 20 each,
        // giving 100 percent.
        OpenCareer(0, 2, 3, 4, 5);
        WinLevel(1);

        string show = Run("show");
        Assert.Contains("Percents 100", show);
        Assert.Contains("(lit, blinking)", show);
        Assert.Equal(200f, Career.m_CareerEndCongratulation.transform.position.y);
    }
}
