/*
 * Builds a plain-text report of what the game presents right now: the activated screen, the
 * tutorial and message box while they are up, this frame's labels and the sounds playing. Describe
 * finds the screen through ScreenUp and calls Part for each visible layer. Part walks every engine
 * object, keeps those under the layer's root via Under and labels them with the private Describe
 * overload; a board layer adds its rows through Rows, Colors and Lit. OnScreenUp reuses the same
 * layer test so a caller can ask whether one object belongs to what is on show.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

// What the screen shows now, for the `show` command.
public static class Show
{
    public static string Describe(CGameLogic logic)
    {
        StringBuilder text = new StringBuilder();
        CGameScreen screen = ScreenUp(logic);
        // The index is the screen's position in m_Screens, the same list ScreenUp searched.
        text.AppendLine("screen: " + (screen == null ? "none" : screen.name + " (m_Screens[" + logic.m_Screens.IndexOf(screen) + "])"));
        if (screen != null)
        {
            Part(text, "shown", screen.gameObject);
        }
        if (logic.m_Tutorial.IsActive())
        {
            Part(text, "tutorial", logic.m_Tutorial.gameObject);
        }
        if (logic.m_MessageBox.IsShown())
        {
            text.AppendLine("message box: " + Field(logic.m_MessageBox, "m_Title") + " / " + Field(logic.m_MessageBox, "m_Text"));
            Part(text, "message box buttons", logic.m_MessageBox.gameObject);
        }
        text.AppendLine("texts: " + string.Join(" | ", GUI.LabelsThisFrame));
        List<string> sounds = new List<string>();
        // Sounds are gathered from every engine object, not only those under the screen, so a
        // playing source anywhere is reported.
        foreach (GameObject go in EngineHost.Objects)
        {
            AudioSource source = go.GetComponent<AudioSource>();
            if (source != null && source.isPlaying)
            {
                sounds.Add(source.clip.name);
            }
        }
        text.AppendLine("sounds: " + string.Join(", ", sounds));
        return text.ToString();
    }

    /// <summary>
    /// Returns the first screen in m_Screens whose state is ACTIVATED, or null when there is none,
    /// so if two were activated only the earlier one in the list is reported.
    /// </summary>
    public static CGameScreen ScreenUp(CGameLogic logic)
    {
        foreach (CGameScreen screen in logic.m_Screens)
        {
            if (screen.GetState() == CGameScreen.EGameScreenState.ACTIVATED)
            {
                return screen;
            }
        }
        return null;
    }

    // On the screen up, the tutorial or the message box while they show.
    public static bool OnScreenUp(CGameLogic logic, GameObject go)
    {
        // An object counts when it is the root of one of the three layers or lies anywhere below
        // it; the tutorial and message box count only while IsActive or IsShown report them up.
        CGameScreen screen = ScreenUp(logic);
        return (screen != null && Under(go, screen.gameObject))
            || (logic.m_Tutorial.IsActive() && Under(go, logic.m_Tutorial.gameObject))
            || (logic.m_MessageBox.IsShown() && Under(go, logic.m_MessageBox.gameObject));
    }

    private static bool Under(GameObject go, GameObject root)
    {
        // Walks from the object itself up through its parents, so a root counts as under itself;
        // returns false once the top of the hierarchy is passed without meeting root.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.gameObject == root)
            {
                return true;
            }
        }
        return false;
    }

    // The visible named objects under root (tappable ones, shown shoulders, bulbs, pinches) and the numbers on its displays.
    private static void Part(StringBuilder text, string title, GameObject root)
    {
        List<string> shown = new List<string>();
        List<string> numbers = new List<string>();
        foreach (GameObject go in EngineHost.Objects)
        {
            // Slot objects are skipped here because Rows reports their colours as row lines.
            if (!go.activeInHierarchy || !Under(go, root) || go.GetComponent<CPinchSlot>() != null)
            {
                continue;
            }
            Vector3 p = go.transform.position;
            // Objects beyond ±384 horizontally or ±512 vertically of the world origin are treated
            // as off-frame and left out of both lists.
            bool inFrame = Mathf.Abs(p.x) <= 384f && Mathf.Abs(p.y) <= 512f;
            CTouchCollider collider = go.GetComponent<CTouchCollider>();
            CShoulder shoulder = go.GetComponent<CShoulder>();
            string state = Describe(go);
            bool shoulderShown = shoulder != null && shoulder.m_ShowHideAnimator.GetState() == CShowHideAnimator.EState.Show;
            // An object is listed if its collider is touchable, if it is a shoulder whose animator
            // is in Show, or if Describe gives it a state, as in name + " (checked) @12,-40", with
            // the position rounded to whole units.
            if (inFrame && (collider != null && collider.m_Touchable || shoulderShown || state != null))
            {
                shown.Add(go.name + (state == null ? "" : " " + state) + string.Format(" @{0:0},{1:0}", p.x, p.y));
            }
            CNumberAnimation number = go.GetComponent<CNumberAnimation>();
            // Digits whose parent is a CScoreTime are skipped because that score-and-time block is
            // reported whole just below.
            if (number != null && inFrame && go.transform.parent.GetComponent<CScoreTime>() == null)
            {
                numbers.Add(go.name + " " + number.GetNumber());
            }
            CScoreTime scoreTime = go.GetComponent<CScoreTime>();
            if (scoreTime != null)
            {
                // The time is split into minutes and two-digit seconds, so 125 seconds shows as
                // 2:05; this entry is not limited to in-frame objects.
                numbers.Add(string.Format("{0} time {1}:{2:00} score {3}", go.name, scoreTime.GetTime() / 60, scoreTime.GetTime() % 60, scoreTime.GetScore()));
            }
        }
        text.AppendLine(title + ": " + string.Join(", ", shown));
        // Only a root carrying a CGameBoard gets row lines.
        CGameBoard board = root.GetComponent<CGameBoard>();
        if (board != null)
        {
            Rows(text, board);
        }
        if (numbers.Count > 0)
        {
            text.AppendLine("numbers: " + string.Join(", ", numbers));
        }
    }

    // The rows played and the active one: the colours in the slots and the bulbs; the hidden row unless under its sheet.
    private static void Rows(StringBuilder text, CGameBoard board)
    {
        CPinchGrid grid = board.m_PinchGrid;
        // Rows print from the last index down to 0; a row appears if it is at or before the active
        // row or holds any colour, so untouched future rows stay out.
        for (int r = grid.m_Rows.Length - 1; r >= 0; r--)
        {
            CGridRow row = grid.m_Rows[r];
            if (r <= grid.m_ActiveRow || !row.IsEmpty())
            {
                text.AppendLine(row.name + (r == grid.m_ActiveRow ? " (active): " : ": ") + Colors(row, false)
                    + "  white " + Lit(row.m_RowScore.m_WhiteBulbs) + " orange " + Lit(row.m_RowScore.m_OrangeBulbs));
            }
        }
        // The hidden row is always printed, with each slot masked as "?" while its sheet is active
        // in the hierarchy.
        text.AppendLine(board.m_PinchHidden.name + ": " + Colors(board.m_PinchHidden, board.m_PinchHidden.m_Sheet.activeInHierarchy));
    }

    private static string Colors(CPinchRow row, bool hidden)
    {
        List<string> colors = new List<string>();
        foreach (EPinchColor? color in row.GetColors())
        {
            // An empty slot, a null colour, prints as "-".
            colors.Add(hidden ? "?" : color.HasValue ? color.Value.ToString() : "-");
        }
        return string.Join(" ", colors);
    }

    /// <summary>
    /// Counts bulbs whose own active flag is set, regardless of their parents; an empty array gives
    /// 0.
    /// </summary>
    public static int Lit(GameObject[] bulbs)
    {
        int count = 0;
        foreach (GameObject bulb in bulbs)
        {
            count += bulb.activeSelf ? 1 : 0;
        }
        return count;
    }

    // The state worth telling of an object that shows one: a bulb, a checkbox, a volume knob.
    private static string Describe(GameObject go)
    {
        // The checks run in this order and the first component found decides, so an object with
        // several of these is described by the earliest.
        CCareerLevel level = go.GetComponent<CCareerLevel>();
        if (level != null)
        {
            string blinking = (bool)Field(level, "m_IsBlinking") ? ", blinking" : "";
            // A dark level with a touchable collider reads "(dark, playable)" and drops the
            // blinking note; otherwise blinking comes from the private flag read through Field.
            return level.IsActive() ? "(lit" + blinking + ")" : go.GetComponent<CTouchCollider>().m_Touchable ? "(dark, playable)" : "(dark" + blinking + ")";
        }
        if (go.GetComponent<CBehindDoorsText>() != null)
        {
            return "(help text)";
        }
        CPinch pinch = go.GetComponent<CPinch>();
        // A pinch without a touch collider gets no state here.
        if (pinch != null && go.GetComponent<CTouchCollider>() != null)
        {
            return "(" + pinch.m_PinchColor + ")";
        }
        CGuiCheckbox checkbox = go.GetComponent<CGuiCheckbox>();
        if (checkbox != null)
        {
            return checkbox.IsChecked ? "(checked)" : "(unchecked)";
        }
        CDifficultyButton difficulty = go.GetComponent<CDifficultyButton>();
        if (difficulty != null)
        {
            // An unchosen difficulty button returns null, so Part lists it only if its collider is
            // touchable.
            return difficulty.m_SpriteHandle.gameObject.activeSelf ? "(chosen)" : null;
        }
        CAudioVolumeSetting volume = go.GetComponent<CAudioVolumeSetting>();
        if (volume != null)
        {
            // The volume is scaled by 100 and rounded, so 0.75 gives "(75%)".
            return string.Format("({0:0}%)", volume.GetVolume() * 100f);
        }
        return null;
    }

    // A private field that the game keeps to itself (the message box's texts, a bulb's blinking).
    private static object Field(object owner, string name)
    {
        // The field is looked up on the runtime type of owner; if no such private instance field
        // exists, GetField returns null and GetValue throws.
        return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }
}
