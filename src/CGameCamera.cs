/*
 * Finds the CGameCamera on the main camera the first time Instance is read and caches it, and
 * computes a width that keeps the fixed 1024 height at the screen's current aspect ratio.
 */
using UnityEngine;
public class CGameCamera : MonoBehaviour {
    public const float FIXED_WIDTH = 768f;
    public const float FIXED_HEIGHT = 1024f;
    private static CGameCamera m_Instance;
    public Camera m_Camera;
    public static CGameCamera Instance {
        get {
            if (m_Instance == null) {
                m_Instance = Camera.main.GetComponent<CGameCamera>();
            }
            return m_Instance;
        }
    }
    /// <summary>
    /// For a 1080 by 1920 screen the ratio is 0.5625, so the result is 1024 * 0.5625 = 576.
    /// </summary>
    public float GetRealculatedWidth() {
        return FIXED_HEIGHT * GetCurrentScreenResolutionRatio();
    }
    private static float GetCurrentScreenResolutionRatio() {
        return (float)Screen.width / Screen.height;
    }
}
