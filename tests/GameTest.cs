using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh world: the engine reset, the saved game in a temp file, the remote hosts (ads configuration,
// Play Games reset) pointed at a temp folder, so that nothing waits on the network. A test fails on any script exception.
public abstract class GameTest : IDisposable
{
    protected const string Sku = "get_rid_of_ads";
    protected const string Chartboost = "Chartboost: interstitial shown";

    protected readonly string m_Dir;
    protected Player P;

    protected GameTest()
    {
        // The engine, the PlayerPrefs file and the host map are static, which is why the assembly
        // turns off test parallelization.
        EngineHost.Reset();
        EngineHost.Errors.Clear();
        // A new folder per test, so no saved game or configuration carries over.
        m_Dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_Dir);
        PlayerPrefs.FilePath = Path.Combine(m_Dir, "prefs.json");
        string url = new Uri(m_Dir).AbsoluteUri;
        // Requests to these two hosts are answered from m_Dir, where Start writes the ads
        // configuration.
        WWW.HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "config.example", url }, { "www.googleapis.com", url }
        };
    }

    public void Dispose()
    {
        EngineHost.Reset();
        try
        {
            // A folder that cannot be deleted is left behind rather than failing the test.
            Directory.Delete(m_Dir, true);
        }
        catch (IOException)
        {
        }
        // Checked last, so a script exception fails a test whose asserts all passed.
        Assert.Empty(EngineHost.Errors);
    }

    protected CGameLogic Logic { get { return P.GameLogic; } }
    protected CGameBoard Board { get { return P.GameLogic.GetGameBoard(); } }
    /// <summary>
    /// Index 3 is the career screen and index 0 the main menu only while Logic keeps its screens in
    /// this order.
    /// </summary>
    protected CGameScreenCareer Career { get { return (CGameScreenCareer)Logic.m_Screens[3]; } }

    // The app started; `answered`: the Google Play question was answered before. `ads`: the remote configuration.
    protected string Start(bool answered = true, string ads = null)
    {
        if (answered)
        {
            // Without this, the first start asks the Google Play question in a message box.
            PlayerPrefs.SetInt("GooglePlayQuestion", 1);
        }
        if (ads != null)
        {
            // With no file the configuration is missing, which the game logs as a load error.
            File.WriteAllText(Path.Combine(m_Dir, "advertisingAndroid.txt"), ads);
        }
        P = new Player();
        return P.StartOutput + Run("wait 1");
    }

    // The app closed (saving as on pause) and started again on the same saved game.
    protected string Restart()
    {
        // The game saves on pause, so the new Player loads what this one left.
        Run("pause");
        return Relaunch();
    }

    private string Relaunch()
    {
        P = new Player();
        return P.StartOutput + Run("wait 1");
    }

    protected string Run(params string[] commands)
    {
        StringBuilder output = new StringBuilder();
        foreach (string command in commands)
        {
            output.Append(P.Run(command));
        }
        return output.ToString();
    }

    protected string Tap(Component c) { return Run("tap " + PathOf(c)); }

    // Parent/Child path of an object, so that the player names it whatever its siblings are called.
    protected static string PathOf(Component c)
    {
        string path = c.gameObject.name;
        for (Transform t = c.transform.parent; t != null; t = t.parent)
        {
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }

    protected string Screen()
    {
        CGameScreen screen = Show.ScreenUp(Logic);
        return screen == null ? "none" : screen.name;
    }

    // The named objects that the show command lists as shown (on the screen up, the tutorial and the message box).
    protected HashSet<string> Shown()
    {
        HashSet<string> names = new HashSet<string>();
        foreach (string line in Run("show").Split('\n'))
        {
            int colon = line.IndexOf(": ");
            // Only these three kinds of line list objects; all other lines are skipped.
            if (colon < 0 || !(line.StartsWith("shown") || line.StartsWith("tutorial") || line.StartsWith("message box buttons")))
            {
                continue;
            }
            foreach (string item in line.Substring(colon + 2).Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each item starts with its name, e.g. "CareerLevel1 (lit)" gives "CareerLevel1".
                names.Add(item.Trim().Split(' ')[0]);
            }
        }
        return names;
    }

    protected string MessageBox()
    {
        foreach (string line in Run("show").Split('\n'))
        {
            if (line.StartsWith("message box: "))
            {
                // 13 is the length of "message box: ".
                return line.Substring(13).Trim();
            }
        }
        return null;
    }

    // The texts drawn in the frames of the next `seconds`.
    protected HashSet<string> Watch(float seconds)
    {
        HashSet<string> texts = new HashSet<string>();
        // Frames = seconds / FrameTime, rounded to even, so half a frame or less draws none.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Player.FrameTime); i++)
        {
            P.Frames(1);
            texts.UnionWith(GUI.LabelsThisFrame);
        }
        return texts;
    }

    protected static int Count(string text, string part)
    {
        int count = 0;
        // The search goes on from the next character, so overlapping occurrences each count.
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
        {
            count++;
        }
        return count;
    }

    #region The board

    // Single play from the main menu; `tutorial` false: the player presses "never show" on its first step.
    protected void PlaySingle(bool tutorial = false)
    {
        Run("tap ShoulderSinglePlay", "wait 1.5");
        // The board tutorial shows only while enabled, and its disable button turns it off for
        // later games too.
        if (tutorial == false && Logic.m_Tutorial.m_GameBoardTutorialEnabled)
        {
            Run("wait 0.5", "tap DisableTutorialButton", "wait 0.5");
        }
    }

    // The hidden code, as the cheat box shows it.
    protected EPinchColor[] Code()
    {
        List<EPinchColor> code = new List<EPinchColor>();
        foreach (EPinchColor? color in Board.m_PinchHidden.GetColors())
        {
            // Value throws on an empty slot, so the hidden code must be full when read.
            code.Add(color.Value);
        }
        return code.ToArray();
    }

    // The code moved one place: all colours right, none in its place (the code has no doubles below Hard).
    protected EPinchColor[] Shifted()
    {
        EPinchColor[] code = Code();
        EPinchColor[] shifted = new EPinchColor[code.Length];
        for (int i = 0; i < code.Length; i++)
        {
            // Each colour moves one slot right and the last goes to the front: R G B Y gives Y R G
            // B, 0 white and 4 orange when no colour repeats.
            shifted[(i + 1) % code.Length] = code[i];
        }
        return shifted;
    }

    protected string Place(int slot, EPinchColor color)
    {
        // Supply pinches are indexed by the colour's enum value.
        return Run("drag " + PathOf(Board.m_SupplyPinches[(int)color]) + " " + PathOf(Board.m_PinchGrid.GetActiveRow().m_PinchSlots[slot]));
    }

    // Drags the colours onto the active row and presses evaluate; the bulbs light up.
    protected string Guess(params EPinchColor[] colors)
    {
        string output = "";
        for (int i = 0; i < colors.Length; i++)
        {
            output += Place(i, colors[i]);
        }
        // Two seconds for the row's bulbs to light.
        return output + Tap(Board.m_EvaluateButton) + Run("wait 2");
    }

    protected void Lose()
    {
        // One guess per row. A shifted code never hits, so every row is used.
        for (int row = 0; row < Board.m_PinchGrid.m_Rows.Length; row++)
        {
            Guess(Shifted());
        }
    }

    #endregion

    // The saved game that the game writes when the app pauses.
    protected SavedGame Saved()
    {
        // Pause makes the game write the save; resume puts it back in play.
        Run("pause", "resume");
        SavedGame saved = new SavedGame();
        saved.Load(PlayerPrefs.GetString("SaveGame"));
        return saved;
    }

    // The saved game as the game wrote it on a pause, changed, and loaded by the app started again.
    protected void EditSave(Action<SavedGame> edit)
    {
        SavedGame saved = Saved();
        edit(saved);
        PlayerPrefs.SetString("SaveGame", saved.Save());
        // The game reads the save only when started, hence the relaunch.
        Relaunch();
    }
}
