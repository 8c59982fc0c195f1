/*
 * Plays a one-shot tween of local position, sprite alpha and local scale from curves over m_Time
 * seconds; it restarts each time the object is enabled and deactivates the object when finished.
 */
using UnityEngine;

public class CTutorialAnimation : MonoBehaviour
{
    public tk2dSprite m_Texture;
    public Vector3 m_MoveFrom;
    public Vector3 m_MoveTo;
    public AnimationCurve m_MoveAnimationCurve;
    public AnimationCurve m_AlphaAnimationCurve;
    public Vector3 m_ScaleFrom;
    public Vector3 m_ScaleTo;
    public AnimationCurve m_ScaleAnimationCurve;
    public float m_Time;

    private float m_TimeFromStart = 0f;

    private void OnEnable()
    {
        m_TimeFromStart = 0f;

        UpdateAnimation(0f);
    }

	private void Update ()
    {
        if (m_TimeFromStart <= m_Time)
        {
            // Progress is sampled before time advances, so the first frame repeats the start
            // state; after m_Time, progress 1 is applied and the object disables itself, which
            // stops Update.
            UpdateAnimation(m_TimeFromStart / m_Time);
            m_TimeFromStart += Time.deltaTime;
        }
        else
        {
            UpdateAnimation(1f);
            gameObject.SetActive(false);
        }
	}

    private void UpdateAnimation(float progress)
    {
        if (m_MoveAnimationCurve != null)
        {
            Vector3 v0 = m_MoveTo - m_MoveFrom;
            // The curve value scales the offset without clamping: from (0,0,0) to (10,0,0) at 0.5
            // gives (5,0,0), and values above 1 overshoot.
            gameObject.transform.localPosition = m_MoveFrom + v0 * m_MoveAnimationCurve.Evaluate(progress);
        }

        if (m_AlphaAnimationCurve != null)
        {
            Color color = m_Texture.color;
            // Only alpha is taken from the curve and RGB is kept; m_Texture must be set whenever
            // an alpha curve is.
            color.a = m_AlphaAnimationCurve.Evaluate(progress);
            m_Texture.color = color;
        }

        if (m_ScaleAnimationCurve != null)
        {
            Vector3 v0 = m_ScaleTo - m_ScaleFrom;
            gameObject.transform.localScale = m_ScaleFrom + v0 * m_ScaleAnimationCurve.Evaluate(progress);
        }
    }
}
