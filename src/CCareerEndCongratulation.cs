/*
 * Draws two fixed congratulation lines as GUI labels placed relative to this object's world
 * position, and brings the panel in or out with separate show and hide animators. ShowPanel and
 * HidePanel stop both animators first, so only the requested one runs.
 */
using UnityEngine;

public class CCareerEndCongratulation : MonoBehaviour
{
    private const string TEXT_1 = "CONGRATULATIONS!";

    private const string TEXT_2 = "You have finished CAREER PLAY";

    public GUIStyle m_GuiStyle1;
    public GUIStyle m_GuiStyle2;

    public CAnimator m_ShowAnimator;
    public CAnimator m_HideAnimator;

    public Vector2 m_RectSize = new Vector2(400, 200);

    public Vector3 m_Text1Offset = new Vector3(0, -30, 0); 
    public Vector3 m_Text2Offset = new Vector3(0, -100, 0);

    public float m_RotAngle = 3;

    private void Start()
    {
        Utils.FixFontSize(ref m_GuiStyle1, 75);
        Utils.FixFontSize(ref m_GuiStyle2, 48);
    }

    private void OnGUI()
    {
        // GUI.matrix is shared GUI state, so it is set on every OnGUI pass before both labels are
        // drawn with it.
        GUI.matrix = Utils.GetGuiRotMatrix(m_RotAngle);

        var position = gameObject.transform.position;
        // Both rects start from the same position and differ only by offset: the defaults of -30
        // and -100 put the second label 70 units below the first.
        GUI.Label(Utils.GetRect(position + m_Text1Offset, m_RectSize), TEXT_1, m_GuiStyle1);
        GUI.Label(Utils.GetRect(position + m_Text2Offset, m_RectSize), TEXT_2, m_GuiStyle2);
    }

    public void ShowPanel()
    {
        // Stopping both animators first keeps a show and a hide from running at the same time.
        StopAnimations();
        m_ShowAnimator.StartAnimations();
    }

    public void HidePanel()
    {
        StopAnimations();
        m_HideAnimator.StartAnimations();
    }

    public void StopAnimations()
    {
        m_ShowAnimator.StopAnimations();
        m_HideAnimator.StopAnimations();
    }
}
