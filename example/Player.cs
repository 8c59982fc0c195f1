/*
 * Plays the game from text commands, one line at a time. The constructor resets the engine host,
 * builds the scene through Scene.Load and runs one frame. Each Run parses a line into mouse
 * presses, drags, an escape key, waits, pause/resume or quit, and advances the engine in FrameTime
 * steps. Targets are found by name or Parent/Child path through Find and turned into screen
 * pixels. All console output produced by the startup or by a command is captured into a string and
 * can also be echoed to the real console. After a quit, commands only print that the application
 * has quit.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// The host's part: loads the scene, runs frames of 1/60 s and plays the player's commands, one a line.
public class Player
{
    /// <summary>
    /// Seconds become frame counts by dividing by this and rounding, e.g. 0.5 s gives 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 60f;

    /// <summary>
    /// Set inside the constructor's Capture; read by show and by Find's ranking.
    /// </summary>
    public CGameLogic GameLogic { get; private set; }
    /// <summary>
    /// Set only by Quit; it stops Frames early and makes Play refuse further commands.
    /// </summary>
    public bool HasQuit { get; private set; }
    public string StartOutput { get; private set; }

    /// <summary>
    /// The writers in place at construction; Capture restores them and echoes to them.
    /// </summary>
    private readonly TextWriter m_Console;
    private readonly TextWriter m_Error;
    private readonly bool m_Echo;

    // A new start of the app: the engine reset, the scene loaded (saved data from PlayerPrefs.FilePath), a first frame.
    public Player(bool echo = false)
    {
        m_Echo = echo;
        m_Console = Console.Out;
        m_Error = Console.Error;
        // Loading runs inside Capture, so anything printed while building the scene and during the
        // first frame ends up in StartOutput.
        StartOutput = Capture(() =>
        {
            EngineHost.Reset();
            GameLogic = Scene.Load();
            Frames(1);
        });
    }

    public string Run(string command)
    {
        // Only ArgumentException is turned into a printed message (Seconds throws it for bad
        // numbers); any other exception propagates after Capture has restored the console.
        return Capture(() =>
        {
            try
            {
                Play(command.Trim());
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        });
    }

    /// <summary>
    /// Out and Error go into the same builder, so their text keeps its relative order. The finally
    /// block restores the console even when the action throws, but the captured text is then lost.
    /// </summary>
    private string Capture(Action action)
    {
        StringBuilder output = new StringBuilder();
        Console.SetOut(new Tee(output, m_Echo ? m_Console : null));
        Console.SetError(new Tee(output, m_Echo ? m_Error : null));
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(m_Console);
            Console.SetError(m_Error);
        }
        return output.ToString();
    }

    private void Play(string command)
    {
        // Runs of spaces and tabs count as one separator.
        string[] words = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped before the quit check, so they print
        // nothing even after a quit.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        if (HasQuit)
        {
            Console.WriteLine("the application has quit");
            return;
        }
        string verb = words[0].ToLowerInvariant();
        // Each verb needs an exact argument count; a wrong count falls through to the
        // unknown-command message.
        int count = words.Length - 1;
        if (verb == "tap" && count == 1)
        {
            Press(words[1], 0f);
        }
        else if (verb == "hold" && count == 2)
        {
            Press(words[1], Seconds(words[2]));
        }
        else if (verb == "drag" && count == 2)
        {
            Drag(words[1], words[2]);
        }
        else if (verb == "key" && count == 1 && words[1].ToLowerInvariant() == "escape")
        {
            EngineHost.PressKey(KeyCode.Escape);
            Frames(1);
        }
        else if (verb == "wait" && count == 1)
        {
            // Wait 1 gives 60 frames; a wait under half a frame rounds to 0 and runs nothing.
            Frames(Mathf.RoundToInt(Seconds(words[1]) / FrameTime));
        }
        else if (verb == "show" && count == 0)
        {
            Console.Write(Show.Describe(GameLogic));
        }
        else if (verb == "pause" && count == 0)
        {
            // Pause runs no frame. Resume undoes the two calls in reverse order and then runs one
            // frame.
            EngineHost.ApplicationPause(true);
            EngineHost.ApplicationFocus(false);
        }
        else if (verb == "resume" && count == 0)
        {
            EngineHost.ApplicationFocus(true);
            EngineHost.ApplicationPause(false);
            Frames(1);
        }
        else if (verb == "quit" && count == 0)
        {
            Quit();
        }
        else
        {
            Console.WriteLine("unknown command '" + command + "'; commands: tap NAME, drag NAME NAME|X,Y, hold NAME SECONDS, "
                + "key escape, wait SECONDS, show, pause, resume, quit");
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse whatever the locale; negative values are rejected like
    /// text.
    /// </summary>
    private static float Seconds(string text)
    {
        float seconds;
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
        {
            throw new ArgumentException("not a number of seconds: " + text);
        }
        return seconds;
    }

    /// <summary>
    /// Tap passes 0 s, which Math.Max still turns into one held frame; hold 2 holds for 120 frames.
    /// One more frame after the release lets the release be seen.
    /// </summary>
    private void Press(string name, float seconds)
    {
        Vector3? at = ScreenPoint(name);
        if (at == null)
        {
            return;
        }
        EngineHost.SetMouse(at.Value, true);
        Frames(Math.Max(1, Mathf.RoundToInt(seconds / FrameTime)));
        EngineHost.SetMouse(at.Value, false);
        Frames(1);
    }

    private void Drag(string from, string to)
    {
        Vector3? start = ScreenPoint(from);
        // The target is tried as x,y first and as an object name only if that fails. If the start
        // was not found, end stays null and nothing is dragged.
        Vector3? end = start == null ? null : Coordinates(to) ?? ScreenPoint(to);
        if (end == null)
        {
            return;
        }
        // Down at the start for one frame, ten frames moving linearly from 1/10 to 10/10 of the
        // way, then the release frame: 12 frames in all.
        const int steps = 10;
        EngineHost.SetMouse(start.Value, true);
        Frames(1);
        for (int i = 1; i <= steps; i++)
        {
            EngineHost.SetMouse(Vector3.Lerp(start.Value, end.Value, (float)i / steps), true);
            Frames(1);
        }
        EngineHost.SetMouse(end.Value, false);
        Frames(1);
    }

    // "x,y" in world units (the frame is x -384..384, y -512..512) to a screen position.
    private static Vector3? Coordinates(string text)
    {
        // Anything but exactly two numbers gives null, so Drag treats the text as a name. Unlike
        // ScreenPoint, the result is not checked against the screen.
        string[] xy = text.Split(',');
        float x, y;
        if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            return null;
        }
        return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
    }

    // The named object's screen position, or null with the reason printed.
    private Vector3? ScreenPoint(string name)
    {
        string error;
        GameObject go = Find(name, out error);
        if (go == null)
        {
            Console.WriteLine(error);
            return null;
        }
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        // The check is done in pixels; z is dropped from the returned point.
        if (p.x < 0f || p.x > Screen.width || p.y < 0f || p.y > Screen.height)
        {
            Console.WriteLine("'" + name + "' is off the screen");
            return null;
        }
        return new Vector3(p.x, p.y, 0f);
    }

    // An active object by name or Parent/Child path; among several, the one on the screen up, touchable, first made.
    public GameObject Find(string name, out string error)
    {
        // Rank is 2 when Show.OnScreenUp holds plus 1 for a touchable collider, so 0 to 3. A
        // strictly greater rank is needed to replace the best, so on a tie the earlier object in
        // EngineHost.Objects stays.
        string[] path = name.Split('/');
        GameObject best = null;
        int bestRank = -1;
        bool named = false;
        foreach (GameObject go in EngineHost.Objects)
        {
            if (!Matches(go, path))
            {
                continue;
            }
            named = true;
            if (!go.activeInHierarchy)
            {
                continue;
            }
            CTouchCollider collider = go.GetComponent<CTouchCollider>();
            int rank = (Show.OnScreenUp(GameLogic, go) ? 2 : 0) + (collider != null && collider.m_Touchable ? 1 : 0);
            if (rank > bestRank)
            {
                best = go;
                bestRank = rank;
            }
        }
        // named tells an object that exists but is inactive apart from a name that matches
        // nothing.
        error = best != null ? null : named ? "'" + name + "' is not shown now" : "no object named '" + name + "'";
        return best;
    }

    /// <summary>
    /// The path is matched from its last part upward through the parents. "Doors/Text" matches a
    /// Text whose parent is Doors at any depth; a path longer than the hierarchy fails when t
    /// becomes null.
    /// </summary>
    private static bool Matches(GameObject go, string[] path)
    {
        Transform t = go.transform;
        for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
        {
            if (t == null || t.gameObject.name != path[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A quit requested by the engine during a frame ends the loop before the next frame.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count && !HasQuit; i++)
        {
            EngineHost.Frame(FrameTime);
            if (EngineHost.QuitRequested)
            {
                Quit();
            }
        }
    }

    private void Quit()
    {
        EngineHost.ApplicationQuit();
        HasQuit = true;
        Console.WriteLine("the application has quit");
    }

    /// <summary>
    /// Only Write(char) is overridden; TextWriter's base Write overloads reach it character by
    /// character, so all text is both stored and passed through.
    /// </summary>
    private class Tee : TextWriter
    {
        private readonly StringBuilder m_Text;
        private readonly TextWriter m_Through;

        public Tee(StringBuilder text, TextWriter through)
        {
            m_Text = text;
            m_Through = through;
        }

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        public override void Write(char value)
        {
            m_Text.Append(value);
            if (m_Through != null)
            {
                m_Through.Write(value);
            }
        }
    }
}
