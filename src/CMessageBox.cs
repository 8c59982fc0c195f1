/*
 * Modal box with a title, a text, an OK button and a Cancel button. Show stores the strings and
 * activates the object, OnGUI draws them at offsets from its world position, and IsShown is its
 * active state. A click on either button closes the box and runs the matching subscribers once.
 * The Handle methods pass press input on to every touch element of its touch manager.
 */
using System;
using UnityEngine;

public class CMessageBox : MonoBehaviour
{
    public CTouchManager m_TouchManager;
    public CGuiButton m_OkButton;
    public CGuiButton m_CancelButton;

    public GUIStyle m_TitleGuiStyle;
    public GUIStyle m_TextGuiStyle;
    public Vector3 m_TitleOffset = new Vector3(0f, 120f, 0f);
    public Vector3 m_TextOffset = new Vector3(0f, 30f, 0f);
    public Vector2 m_RectSize = new Vector2(600f, 100f);

    public event Action OnOkClick;
    public event Action OnCancelClick;

    private string m_Title;
    private string m_Text;

    private void Start()
    {
        // The lambdas read the event at click time, so subscribers added after Start still run.
        m_OkButton.OnClick += () => Close(OnOkClick);
        m_OkButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;
        m_CancelButton.OnClick += () => Close(OnCancelClick);
        m_CancelButton.m_SoundSelect = CAudioManager.Instance.m_Shared_ButtonClick;

        // Font sizes are given for the fixed design height and scaled to the screen.
        Utils.FixFontSize(ref m_TitleGuiStyle, 60f);
        Utils.FixFontSize(ref m_TextGuiStyle, 40f);
    }

    private void OnGUI()
    {
        Vector3 position = gameObject.transform.position;
        GUI.Label(Utils.GetRect(position + m_TitleOffset, m_RectSize), m_Title, m_TitleGuiStyle);
        GUI.Label(Utils.GetRect(position + m_TextOffset, m_RectSize), m_Text, m_TextGuiStyle);
    }

    public void Show(string title, string text)
    {
        m_Title = title;
        m_Text = text;
        gameObject.SetActive(true);
    }

    public bool IsShown()
    {
        return gameObject.activeSelf;
    }

    private void Close(Action callbacks)
    {
        // Both events are cleared before the chosen callbacks run, and those stay alive in the
        // parameter. Subscribers therefore run once per showing, and a callback may subscribe
        // again and reshow the box without its new handlers being wiped.
        OnOkClick = null;
        OnCancelClick = null;
        gameObject.SetActive(false);

        if (callbacks != null)
        {
            callbacks();
        }
    }

    public void HandleInputMoving(Vector3 position)
    {
        CInputHandleElement.ForEach(m_TouchManager, element => element.HandleInputMoving(position));
    }

    public void HandleInputShortSelect(Vector3 position)
    {
        CInputHandleElement.ForEach(m_TouchManager, element => element.HandleInputShortSelect(position));
    }

    public void HandleInputReleased(Vector3 position)
    {
        CInputHandleElement.ForEach(m_TouchManager, element => element.HandleInputReleased(position));
    }
}
