/*
 * Each test starts the app through GameTest, enters single play and drives the board with the
 * player's text commands (drag, tap, wait, key, show), then checks the board's fields, the texts
 * GUI drew or the saved game. Guesses come from the hidden code itself: Code() gives a winning row
 * and Shifted() a row with every colour right but none in place, so Lose() fills every row without
 * winning. Play and Wins at the end chain whole games and read the win counters back from the save
 * a pause writes.
 */
using System;
using System.Collections.Generic;
using Xunit;

// The board's rules: a row's evaluation, the evaluate button, dragging, the end of a game, top scores, wins in a row.
public class BoardTests : GameTest
{
    // Letters of the colours: Red Green Blue Yellow Purple Cyan Orange pinK.
    private static EPinchColor?[] Colors(string letters)
    {
        // Each letter's index in "RGBYPCOK" is cast to the enum, so "GB" gives (EPinchColor)1 then
        // (EPinchColor)2; a letter missing from that string would give (EPinchColor)(-1).
        EPinchColor?[] colors = new EPinchColor?[letters.Length];
        for (int i = 0; i < letters.Length; i++)
        {
            colors[i] = (EPinchColor)"RGBYPCOK".IndexOf(letters[i]);
        }
        return colors;
    }

    /// <summary>
    /// The code and the first row are written straight into the slots, without drags, so Compare is
    /// tested alone. In the last case, RRGB against BRRR, only the second place matches exactly
    /// (white 1); of the rest, code R G B against guess B R R share one R and one B (orange 2).
    /// </summary>
    [Theory]
    [InlineData("RGBY", "RGBY", 4, 0)] // all right
    [InlineData("RGBY", "PPCC", 0, 0)] // none right
    [InlineData("RGBY", "RRRR", 1, 0)] // a colour repeated in the guess counts once
    [InlineData("RRGG", "GGRR", 0, 4)] // colours repeated in the code
    [InlineData("RRGB", "BRRR", 1, 2)] // repeated in both: as many as the fewer of the two
    public void RowComparedToTheCodeCountsExactAndColourOnlyMatches(string code, string guess, int white, int orange)
    {
        Start();
        CGridRow row = Board.m_PinchGrid.m_Rows[0];
        Board.m_PinchHidden.SetColors(Colors(code));
        row.SetColors(Colors(guess));

        CTurnResult result = row.Compare(Board.m_PinchHidden);
        Assert.Equal(white, result.m_WhiteCount);
        Assert.Equal(orange, result.m_OrangeCount);
    }

    /// <summary>
    /// Three placed colours leave the row short, and a fourth that repeats guess[0] makes a double,
    /// so neither evaluate moves the active row. Dropping guess[3] on the same slot replaces the
    /// double, and only then does evaluate move on to row 1.
    /// </summary>
    [Fact]
    public void EvaluateTakesOnlyAFullRowWithoutDoublesBelowHard()
    {
        Start();
        PlaySingle();
        EPinchColor[] guess = Shifted();
        for (int i = 0; i < 3; i++)
        {
            Place(i, guess[i]);
        }
        Tap(Board.m_EvaluateButton);
        Place(3, guess[0]);
        Tap(Board.m_EvaluateButton);
        Assert.Equal(0, Board.m_PinchGrid.m_ActiveRow);

        Place(3, guess[3]);
        Tap(Board.m_EvaluateButton);
        Assert.Equal(1, Board.m_PinchGrid.m_ActiveRow);
    }

    /// <summary>
    /// The first drag drops slot 0 on slot 1 and the two colours change places; the second drops
    /// slot 1 on a screen point away from the row and that slot is emptied.
    /// </summary>
    [Fact]
    public void PinchDraggedInTheRowSwapsAndDraggedOffItIsTakenAway()
    {
        Start();
        PlaySingle();
        Place(0, EPinchColor.Red);
        Place(1, EPinchColor.Blue);
        CPinchSlot[] slots = Board.m_PinchGrid.GetActiveRow().m_PinchSlots;

        Run("drag " + PathOf(slots[0]) + " " + PathOf(slots[1]));
        Assert.Equal(new EPinchColor?[] { EPinchColor.Blue, EPinchColor.Red, null, null }, Board.m_PinchGrid.GetActiveRow().GetColors());
        Run("drag " + PathOf(slots[1]) + " 0,100");
        Assert.Equal(new EPinchColor?[] { EPinchColor.Blue, null, null, null }, Board.m_PinchGrid.GetActiveRow().GetColors());
    }

    /// <summary>
    /// Nine shifted rows never match, so the tenth row with the code is the win. Watch gathers the
    /// labels drawn over ten seconds of frames, long enough for the end texts.
    /// </summary>
    [Fact]
    public void CodeGuessedOnTheLastRowWins()
    {
        Start();
        PlaySingle();
        for (int row = 0; row < 9; row++)
        {
            Guess(Shifted());
        }
        Guess(Code());

        Assert.Equal(EGameState.End, Board.GetGameState());
        HashSet<string> texts = Watch(10);
        Assert.Contains("EXCELENT!", texts);
        Assert.Contains(texts, text => text.StartsWith("Row:10"));
        Assert.Single(Board.m_TopScores[EGameDifficulty.Easy]);
    }

    /// <summary>
    /// After the first loss the end button and a replay start a second game, which is lost too. One
    /// 3-second frame moves the clock past part of the end sequence before the labels are watched,
    /// and the second EndGameButton must bring the replay shoulder back again.
    /// </summary>
    [Fact]
    public void TenWrongRowsLoseAndShowTheCode()
    {
        Start();
        PlaySingle();
        Lose();

        Assert.Equal(EGameState.End, Board.GetGameState());
        Assert.Subset(Watch(5), new HashSet<string> { "THIS CODE WAS TOUGH", "TRY IT AGAIN!" });
        Assert.Contains("PinchHidden: " + string.Join(" ", Code()), Run("show"));
        Assert.Empty(Board.m_TopScores[EGameDifficulty.Easy]);
        Run("tap EndGameButton", "wait 1");
        Assert.Contains("ReplayShoulder", Shown());

        Run("tap ReplayShoulder", "wait 1");
        Lose();
        UnityEngine.EngineHost.Frame(3f);
        Assert.Contains("TRY IT AGAIN!", Watch(0.5f));
        Run("tap EndGameButton", "wait 1");
        Assert.Contains("ReplayShoulder", Shown());
    }

    /// <summary>
    /// The easy list is seeded with ten scores, seeded to seeded + 9. At 100000 the win beats them
    /// all: it goes in first and pushes out the lowest, so the tenth becomes seeded + 1. At 900000
    /// the win is too low, the list stays as it was and the tenth stays seeded. Either way the list
    /// keeps ten scores in strictly falling order.
    /// </summary>
    [Theory]
    [InlineData(100000, true)]
    [InlineData(900000, false)]
    public void TopScoresKeepTheTenBestInOrder(int seeded, bool newHigh)
    {
        Start();
        EditSave(s =>
        {
            for (int i = 0; i < 10; i++)
            {
                s.Settings.TopScores[EGameDifficulty.Easy].Add(new CGameScore(seeded + i, new DateTime(2024, 1, 1)));
            }
        });
        PlaySingle();
        Guess(Code());

        HashSet<string> texts = Watch(10);
        Assert.Equal(newHigh, texts.Contains("EXCELENT!") && texts.Contains("NEW HIGH SCORE"));
        Assert.Equal(!newHigh, texts.Contains("WELL  DONE!"));
        List<CGameScore> scores = Saved().Settings.TopScores[EGameDifficulty.Easy];
        Assert.Equal(10, scores.Count);
        for (int i = 1; i < scores.Count; i++)
        {
            Assert.True(scores[i - 1].m_Score > scores[i].m_Score);
        }
        Assert.Equal(newHigh ? seeded + 1 : seeded, scores[9].m_Score);
        Assert.Equal(newHigh, scores[0].m_Score > seeded + 9);
    }

    /// <summary>
    /// Wins gives the total wins, then the wins in a row. Two wins give 2, 2; a loss gives 2, 0; a
    /// win gives 3, 1; then a game left through escape and ShoulderGameMenu counts as a quit and
    /// sets the row back to 0 while the total stays 3.
    /// </summary>
    [Fact]
    public void WinsInARowCountUntilALossOrAQuit()
    {
        Start();
        Play(true);
        Play(true);
        Assert.Equal(new[] { 2, 2 }, Wins());
        Play(false);
        Assert.Equal(new[] { 2, 0 }, Wins());
        Play(true);
        PlaySingle();
        Run("key escape", "wait 1.5", "tap ShoulderGameMenu");
        Assert.Equal(new[] { 3, 0 }, Wins());
    }

    private void Play(bool win)
    {
        PlaySingle();
        if (win)
        {
            Guess(Code());
        }
        else
        {
            Lose();
        }
        // Escape and the wait leave the finished game before the next one starts.
        Run("key escape", "wait 1.5");
    }

    private int[] Wins()
    {
        // Saved pauses and resumes the app, so the counters are read from the save written just
        // now.
        SavedGame saved = Saved();
        return new[] { saved.Settings.WinGames, saved.Settings.WinGamesInARow };
    }
}
