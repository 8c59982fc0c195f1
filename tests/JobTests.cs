/*
 * Plays each job end to end through the GameTest driver, as a player would. Start brings the app
 * up. Run feeds tap, drag, key and wait commands and returns what they logged. The assertions then
 * read the screen name, the shown objects, the message box and the fields of the board, career and
 * settings. Every test begins with Start, so its state comes only from the commands it runs, and
 * Restart checks what outlives a relaunch. Taps are followed by waits because screens change
 * through timed transitions, and the asserts only make sense once those have played out.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// One test for each job of JOBS.md, played from the start as a player would.
public class JobTests : GameTest
{
    [Fact]
    public void Job01_StartShowsTheMainMenuAndAsksForGooglePlayOnce()
    {
        // answered: false leaves the Google Play question unanswered, so this launch must show it;
        // output holds everything logged while starting.
        string output = Start(answered: false);

        Assert.Contains("Flurry: session started", output);
        Assert.Contains("Flurry: event 'App started'", output);
        Assert.Equal("MainMenu", Screen());
        Assert.Equal("Google Play / Sign in to Google Play Games?", MessageBox());
        // Cancelling answers the question once; the Restart below checks that the answer is kept
        // and the box is not asked again.
        Run("tap CancelButton", "wait 1");
        Assert.Null(MessageBox());
        // Subset rather than Equal, because the menu shows other objects besides these shoulders.
        Assert.Subset(Shown(), new HashSet<string> { "ShoulderSinglePlay", "ShoulderCareerPlay", "ShoulderGetRidOff" });
        string show = Run("show");
        Assert.Contains("MainMenu_Rain", show);
        Assert.Contains("MainMenu_Music_Theme", show);

        Restart();
        Assert.Null(MessageBox());
    }

    [Fact]
    public void Job02_MainMenuInfoOpensTheDoorsOnTheScrollingHelpAndClosesThem()
    {
        Start();
        // The help text's transform is kept so its y can be compared before and after a second of
        // scrolling.
        Transform text = ((CGameScreenMainMenu)Logic.m_Screens[0]).m_Doors.m_Text.transform;

        Run("tap InfoButton", "wait 1");
        Assert.Contains("TextMoveArea", Shown());
        Assert.DoesNotContain("ShoulderSinglePlay", Shown());
        float y = text.localPosition.y;
        Run("wait 1");
        Assert.True(text.localPosition.y > y, "the help text scrolls");

        // InfoButton toggles: a second tap closes the doors, hides the help and brings the start
        // shoulders back.
        Run("tap InfoButton", "wait 1");
        Assert.DoesNotContain("TextMoveArea", Shown());
        Assert.Contains("ShoulderSinglePlay", Shown());

        Run("tap SettingsButton", "wait 1");
        Assert.Equal("Settings", Screen());
    }

    [Fact]
    public void Job03_SinglePlayGoesRowByRowToAWinAndItsGameEnd()
    {
        Start();
        PlaySingle();
        Assert.Equal("GameBoard", Screen());
        // Without the cheat the hidden code is shown as four question marks, one per pinch of this
        // game's code.
        Assert.Contains("PinchHidden: ? ? ? ?", Run("show"));

        // The test expects Shifted to hold every colour of the code out of place: the row lights
        // no white and four orange bulbs, and play moves on to row 1.
        Guess(Shifted());
        CRowScore bulbs = Board.m_PinchGrid.m_Rows[0].m_RowScore;
        Assert.Equal(0, Show.Lit(bulbs.m_WhiteBulbs));
        Assert.Equal(4, Show.Lit(bulbs.m_OrangeBulbs));
        Assert.Equal(1, Board.m_PinchGrid.m_ActiveRow);
        // The score and the running clock of at least two seconds are checked right after the
        // first row is evaluated.
        Assert.Contains("score 180000", Run("show"));
        Assert.True(Board.m_ScoreTime.GetTime() >= 2);

        Guess(Code());
        Assert.Equal(EGameState.End, Board.GetGameState());
        // Watch(10) gathers the texts shown over ten seconds, long enough for the end panel to
        // show moves, time bonus, rating and high score.
        HashSet<string> texts = Watch(10);
        Assert.Subset(texts, new HashSet<string> { "MOVES:", "TIME BONUS:", "EXCELENT!", "NEW HIGH SCORE" });

        Run("tap EndGameButton", "wait 1");
        Assert.Subset(Shown(), new HashSet<string> { "ReplayShoulder", "GameMenuShoulder" });
        // Replay starts a fresh game on the same board: the state is Play again and the grid is
        // empty.
        Run("tap ReplayShoulder", "wait 1");
        Assert.Equal(EGameState.Play, Board.GetGameState());
        Assert.True(Board.m_PinchGrid.IsEmpty());
    }

    [Fact]
    public void Job04_LeavingPausesContinueResumesNewGameReplacesGameMenuEnds()
    {
        Start();
        PlaySingle();
        // The code is read before leaving, and a pinch is placed, so both can be compared after
        // Continue.
        EPinchColor[] code = Code();
        Place(0, code[1]);

        // Time is read 1.5 seconds after escape and again two seconds later; equal readings show
        // the clock stops while the game is paused.
        Run("key escape", "wait 1.5");
        int time = Board.m_ScoreTime.GetTime();
        Run("wait 2");
        Assert.Equal("MainMenu", Screen());
        Assert.Equal(EGameState.Pause, Board.GetGameState());
        Assert.Equal(time, Board.m_ScoreTime.GetTime());
        Assert.Subset(Shown(), new HashSet<string> { "ShoulderContinueSingle", "ShoulderNewGame", "ShoulderGameMenu" });
        Assert.DoesNotContain("ShoulderSinglePlay", Shown());
        Assert.Contains("MainMenu_Music_PauseTheme", Run("show"));

        Run("tap ShoulderContinueSingle", "wait 1.5");
        Assert.Equal("GameBoard", Screen());
        Assert.Equal(EGameState.Play, Board.GetGameState());
        Assert.Equal(code, Code());
        Assert.Equal(code[1], Board.m_PinchGrid.GetActiveRow().m_PinchSlots[0].GetPinchColor());

        // New Game from the pause menu clears the grid but stays in Play.
        Run("key escape", "wait 1.5", "tap ShoulderNewGame", "wait 1.5");
        Assert.Equal(EGameState.Play, Board.GetGameState());
        Assert.True(Board.m_PinchGrid.IsEmpty());

        // Game Menu ends the paused game: the state falls to None and the continue shoulder gives
        // way to the start shoulders.
        Run("key escape", "wait 1.5", "tap ShoulderGameMenu", "wait 1");
        Assert.Equal(EGameState.None, Board.GetGameState());
        Assert.Contains("ShoulderSinglePlay", Shown());
        Assert.DoesNotContain("ShoulderContinueSingle", Shown());
    }

    [Fact]
    public void Job05_CareerLevelIsPlayedAtItsPathsDifficultyAndLightsUpWhenWon()
    {
        Start();
        Run("tap ShoulderCareerPlay", "wait 1");
        Assert.Equal("Career", Screen());
        // The career hint is read in its first half second; the longer wait lets it pass before a
        // level is tapped.
        Assert.Contains("Play a level next to a lit bulb; win it to light it up.", Watch(0.5f));
        Run("wait 5");

        Run("tap CareerLevel1", "wait 2");
        Assert.Equal("GameBoard", Screen());
        Assert.Equal(EGameType.Career, Board.GetGameType());
        Assert.Equal(EGameDifficulty.Easy, Board.GetDifficulty());
        // The tutorial is turned off half a second in, before the winning guess is played.
        Run("wait 0.5", "tap DisableTutorialButton");
        Guess(Code());
        Run("wait 10");
        // The end panel's number is read after its ten-second count so it can be matched with the
        // career info below.
        int score = Board.m_GameEnd.m_ScorePanel.GetNumber();
        Run("tap EndGameButton", "wait 1", "tap ContinueShoulder", "wait 1");

        Assert.Equal("Career", Screen());
        Assert.Contains("CareerLevel1 (lit)", Run("show"));
        Assert.True(Career.m_CareerStart.m_Paths[0].IsActive());
        Run("tap InfoButton", "wait 3");
        // The career info shows 20 percents and the very score the game end showed.
        Assert.Contains("numbers: Percents 20, Score " + score, Run("show"));
    }

    [Fact]
    public void Job06_SettingsDifficultyVolumesCheatSocialAndTheOtherScreens()
    {
        Start();
        Run("tap SettingsButton", "wait 1");
        Run("tap DifficultyButton2");
        Assert.Contains("DifficultyButton2 (chosen)", Run("show"));
        // Dragging button 2's handle onto button 1 chooses button 1, as a tap would.
        Run("drag DifficultyButton2/SpriteHandle DifficultyButton1");
        Assert.Contains("DifficultyButton1 (chosen)", Run("show"));
        // The music handle dropped on its track reads 0.5; the sfx handle dragged to -200,-140
        // reads 0 and is shown as 0%.
        Run("drag MusicVolume MusicVolumeTrack", "drag SfxVolume -200,-140");
        Assert.Equal(0.5f, CAudioManager.Instance.GetMusicVolume(), 2);
        Assert.Equal(0f, CAudioManager.Instance.GetSfxVolume(), 2);
        Assert.Contains("SfxVolume (0%)", Run("show"));

        // SocialButton signs in while signed out and shows the leaderboards once signed in;
        // NoSaveButton in between posts an achievement reset.
        Assert.Contains("PlayGameServices: signed in", Run("tap SocialButton"));
        Assert.Contains("WWW: POST https://www.googleapis.com/games/v1management/achievements/reset", Run("tap NoSaveButton"));
        Assert.Contains("PlayGameServices: leaderboards shown", Run("tap SocialButton"));

        Run("tap ScoreButton", "wait 1");
        Assert.Equal("Scores", Screen());
        // Back from Scores returns to Settings; CareerButton opens the career screen, whose back
        // also returns to Settings.
        Run("tap BackButton", "wait 1", "tap CareerButton", "wait 6", "tap BackButton", "wait 1");
        Assert.Equal("Settings", Screen());

        // The cheat is switched on before leaving, so the next game's PinchHidden line spells out
        // the code; button 1, chosen above, makes that game Medium.
        Run("tap CheatButton", "tap BackButton", "wait 1");
        Assert.Equal("MainMenu", Screen());
        PlaySingle();
        Assert.Equal(EGameDifficulty.Medium, Board.GetDifficulty());
        Assert.Contains("PinchHidden: " + string.Join(" ", Code()), Run("show"));
    }

    [Fact]
    public void Job07_ScoresListEachDifficultyAndDragTheList()
    {
        Start();
        // Ten Easy scores are written straight into the save, 10000 down to 1000, each on its own
        // day.
        EditSave(s =>
        {
            for (int i = 10; i >= 1; i--)
            {
                s.Settings.TopScores[EGameDifficulty.Easy].Add(new CGameScore(i * 1000, new System.DateTime(2024, 5, i)));
            }
        });
        Run("tap SettingsButton", "wait 1", "tap ScoreButton", "wait 1");

        // Only eight rows fit the list at first, rank 1 to rank 8.
        HashSet<string> rows = Watch(0.1f);
        Assert.Contains(" 1.   10000   10.5.2024", rows);
        Assert.Contains(" 8.    3000   3.5.2024", rows);
        Assert.Equal(8, rows.Count);

        // Dragging the touch area upward scrolls the list so rank 10 comes in and rank 1 goes out.
        Run("drag TouchedArea 50,230");
        rows = Watch(0.1f);
        Assert.Contains("10.    1000   1.5.2024", rows);
        Assert.DoesNotContain(" 1.   10000   10.5.2024", rows);

        // Button 1 lists Medium, which has no scores, so no rows are shown.
        Run("tap DifficultyButton1");
        Assert.Empty(Watch(0.1f));
    }

    [Fact]
    public void Job08_BoardTutorialStepsFollowThePlayAndSkip()
    {
        Start();
        PlaySingle(tutorial: true);
        Assert.Subset(Watch(0.5f), new HashSet<string> { "Drag a pinch from the supply onto the active row.", "never show", "skip" });

        EPinchColor[] guess = Shifted();
        for (int i = 0; i < guess.Length; i++)
        {
            Place(i, guess[i]);
        }
        // Filling the whole row moves the tutorial on to the evaluate step.
        Assert.Contains("The row is full: press the evaluate button.", Watch(5));
        Run("tap SkipTutorialButton");
        // Evaluating is done by tapping the button object itself; the tutorial then explains the
        // two bulb colours, one step per skip.
        Tap(Board.m_EvaluateButton);
        Assert.Contains("A white bulb: a right colour in the right place.", Watch(1));
        Run("tap SkipTutorialButton");
        Assert.Contains("An orange bulb: a right colour in the wrong place.", Watch(1));
        Run("tap SkipTutorialButton");
        Assert.DoesNotContain("skip", Watch(1));

        Guess(Shifted());
        // A second evaluated row brings the tutorial's closing step.
        Assert.Contains("Go on row by row until you break the code.", Watch(1));
    }

    [Fact]
    public void Job09_SaveOnPauseLoadsSettingsAndTheGameInProgress()
    {
        Start();
        PlaySingle();
        // A single win at Easy and a career win of level 1 put win counts, a top score and career
        // progress into the save.
        Guess(Code());
        Run("key escape", "wait 1.5", "tap ShoulderCareerPlay", "wait 1", "tap CareerLevel1", "wait 2");
        Guess(Code());
        // Settings are changed to Medium, half music volume and no sfx before the game that stays
        // in progress.
        Run("key escape", "wait 1.5", "tap SettingsButton", "wait 1", "tap DifficultyButton1",
            "drag MusicVolume MusicVolumeTrack", "drag SfxVolume -200,-140", "tap BackButton", "wait 1");
        PlaySingle();
        // One wrong row is evaluated at Medium, then the first pinch of the next row is placed,
        // and escape pauses the game before the restart.
        Guess(Shifted());
        EPinchColor[] code = Code();
        Place(0, code[0]);
        Run("key escape", "wait 1.5");

        Restart();
        // After the restart a pause and resume saves again; the string must be unchanged, so the
        // load loses nothing the save writes.
        string saved = PlayerPrefs.GetString("SaveGame");
        Run("pause", "resume");
        Assert.Equal(saved, PlayerPrefs.GetString("SaveGame"));
        SavedGame game = new SavedGame();
        game.Load(saved);
        Assert.Equal(new[] { 0.5f, 0f }, new[] { game.Settings.MusicVolume, game.Settings.SfxVolume });
        // Only one Easy top score is expected: the career win adds no entry there.
        Assert.Single(game.Settings.TopScores[EGameDifficulty.Easy]);
        // Both the single win and the career win count, and they follow each other.
        Assert.Equal(new[] { 2, 2 }, new[] { game.Settings.WinGames, game.Settings.WinGamesInARow });
        Assert.False(game.Settings.TutorialGameEnabled || game.Settings.TutorialCareerEnabled);
        Assert.Equal(new[] { 0, 1 }, game.Career.CompletedLevels);
        Assert.True(game.Career.Score > 0);
        // The game in progress is the paused single game, not the career one.
        Assert.Equal(EGameType.Normal, game.GameData.GameType);

        Assert.Contains("ShoulderContinueSingle", Shown());
        Assert.Equal(0.5f, CAudioManager.Instance.GetMusicVolume(), 2);
        Assert.False(Logic.m_Tutorial.m_GameBoardTutorialEnabled);
        Run("tap ShoulderContinueSingle", "wait 1.5");
        // The loaded game is Medium, and five orange bulbs on its first row match a five-pinch
        // code.
        Assert.Equal(EGameDifficulty.Medium, Board.GetDifficulty());
        Assert.Equal(code, Code());
        Assert.Equal(1, Board.m_PinchGrid.m_ActiveRow);
        Assert.Equal(5, Show.Lit(Board.m_PinchGrid.m_Rows[0].m_RowScore.m_OrangeBulbs));
        Assert.Equal(code[0], Board.m_PinchGrid.GetActiveRow().m_PinchSlots[0].GetPinchColor());
        Run("key escape", "wait 1.5", "tap SettingsButton", "wait 1");
        Assert.Contains("DifficultyButton1 (chosen)", Run("show"));
    }

    [Fact]
    public void Job10_BackKeyOnTheMainMenuAsksAndQuits()
    {
        Start();
        Run("key escape");
        // Escape on the main menu asks to exit, and OK quits the application.
        Assert.Equal("Exit / Do you want to exit the game?", MessageBox());
        Assert.Contains("the application has quit", Run("tap OkButton"));
        Assert.True(P.HasQuit);
    }

    [Fact]
    public void Job11_AdsShowAtTheConfiguredFrequency()
    {
        // Start takes an ad configuration string; Count finds the Chartboost log text once over
        // startup and the trip through Settings.
        string output = Start(ads: "1 1 1.1.2000");
        output += Run("tap SettingsButton", "wait 1", "key escape", "wait 1");
        Assert.Equal(1, Count(output, Chartboost));

        PlaySingle();
        // A lost game shows one kind of ad after the end panel, and a won replay shows another.
        Lose();
        Assert.Contains("Applifier: impact shown", Run("wait 5"));
        Run("tap EndGameButton", "wait 1", "tap ReplayShoulder", "wait 1");
        Guess(Code());
        Assert.Contains("Vungle: video ad shown", Run("wait 10"));
    }

    [Fact]
    public void Job12_PurchaseIsAnsweredUnpaidOwnedStopsAdsNoSaveConsumes()
    {
        Start(ads: "1 1 1.1.2000");
        // The purchase is answered as not paid, so the remove-ads shoulder stays and the menu ad
        // still shows.
        Assert.Contains("GoogleIAB: purchase of '" + Sku + "' not paid", Run("tap ShoulderGetRidOff"));
        Assert.Contains("ShoulderGetRidOff", Shown());
        Assert.Contains(Chartboost, Run("tap SettingsButton", "wait 1", "key escape", "wait 1"));

        // GrantForTest makes the item owned; within a second the shoulder goes and the menu ad
        // stops showing.
        GoogleIAB.GrantForTest(Sku);
        Run("wait 1");
        Assert.DoesNotContain("ShoulderGetRidOff", Shown());
        Assert.DoesNotContain(Chartboost, Run("tap SettingsButton", "wait 1", "key escape", "wait 1"));
        Assert.DoesNotContain("ShoulderGetRidOff", Shown());

        Run("tap SettingsButton", "wait 1");
        // NoSaveButton consumes the owned item, so the ad and the shoulder both come back.
        Assert.Contains("GoogleIAB: '" + Sku + "' consumed", Run("tap NoSaveButton"));
        Assert.Contains(Chartboost, Run("key escape", "wait 1"));
        Assert.Contains("ShoulderGetRidOff", Shown());
    }

    [Fact]
    public void Job13_PlayGamesAchievementsAndScoresOfGamesAndCareer()
    {
        // Answering OK to the first-launch question signs in to Play Games.
        Start(answered: false);
        Assert.Contains("PlayGameServices: signed in", Run("tap OkButton"));
        PlaySingle();
        string achievement = "PlayGameServices: achievement 'YOUR_ACHIEVEMENT_ID_";
        // A first row already unlocks achievement 18; the win unlocks 04 and 12, steps 05 by one
        // and submits the score to the single leaderboard.
        Assert.Contains(achievement + "18' unlocked", Guess(Shifted()));
        string output = Guess(Code());
        Assert.Contains(achievement + "04' unlocked", output);
        Assert.Contains(achievement + "05' at 1 steps", output);
        Assert.Contains(achievement + "12' unlocked", output);
        Assert.Contains(" submitted to 'YOUR_SINGLE_LEADERBOARD_ID'", output);

        Run("key escape", "wait 1.5", "tap ShoulderCareerPlay", "wait 6", "tap CareerLevel1", "wait 2");
        // Winning career level 1 sets achievement 21 to 20 steps.
        Assert.Contains(achievement + "21' at 20 steps", Guess(Code()));
    }

    [Fact]
    public void Job14_MessageBoxRunsTheCallbacksOfTheButtonPressedOnce()
    {
        Start(answered: false);
        Run("tap CancelButton");
        // Cancelling stores 1 under GooglePlayQuestion.
        Assert.Equal(1, PlayerPrefs.GetInt("GooglePlayQuestion"));

        // OK on the later exit box runs only that box's callback: the app quits without signing
        // in.
        Assert.DoesNotContain("signed in", Run("key escape", "tap OkButton"));
        Assert.True(P.HasQuit);
    }

    [Fact]
    public void Job15_TransitionsReviewPromptAfterTheThirdVictoryAndDecorativeParts()
    {
        Start();
        // The lamp's on object is sampled once a frame for 300 frames; seeing both states shows
        // that it flickers.
        GameObject lampOn = ((CGameScreenMainMenu)Logic.m_Screens[0]).m_Lamp.m_LampOn;
        HashSet<bool> lamp = new HashSet<bool>();
        for (int i = 0; i < 300; i++)
        {
            P.Frames(1);
            lamp.Add(lampOn.activeSelf);
        }
        Assert.Equal(2, lamp.Count);

        foreach (string step in new[] { "SettingsButton Settings", "ScoreButton Scores", "BackButton Settings", "BackButton MainMenu" })
        {
            string[] tapAndScreen = step.Split(' ');
            Run("tap " + tapAndScreen[0], "wait 1");
            // After each tap and wait exactly one screen is ACTIVATED, and it is the expected one.
            List<string> up = Logic.m_Screens.FindAll(s => s.GetState() == CGameScreen.EGameScreenState.ACTIVATED).ConvertAll(s => s.name);
            Assert.Equal(new[] { tapAndScreen[1] }, up);
        }
        Assert.True(GameObject.Find("TouchParticle").GetComponent<ParticleSystem>().particleCount > 0);

        // Three won games, each left with escape: no box before any of them, then the review box
        // after the third.
        for (int game = 1; game <= 3; game++)
        {
            Assert.Null(MessageBox());
            PlaySingle();
            Guess(Code());
            Run("wait 10", "key escape", "wait 1.5");
        }
        Assert.Equal("Enjoying the game? / Would you rate it in the store? It takes a moment and helps a lot.", MessageBox());
        // OK on the review box opens the game's store page.
        Assert.Contains("Application.OpenURL: market://details?id=YOUR_PACKAGE_NAME", Run("tap OkButton"));
    }
}
