/*
 * Reads the primary mouse button or touch each frame and turns it into a press, moves, a long
 * select and a release, with a swipe on quick, long releases. Each press is routed whole to the
 * message box if the box was showing when the press began, and otherwise to the game logic. The
 * touch particle, if set, follows every press. The fields carry one press across frames.
 */
using UnityEngine;

public class CInputManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a press must stay still before the game gets a long select.
    /// </summary>
    private const float LONG_SELECT_TIME = 0.5f;
    /// <summary>
    /// World-space radius a press may wander and still count as still; the code compares it
    /// squared.
    /// </summary>
    private const float STILL_DISTANCE = 20f;
    private const float SWIPE_TIME = 0.3f;
    private const float SWIPE_DISTANCE = 150f;

    public CGameLogic m_GameLogic;
    public CTouchParticle m_TouchParticle;

    private bool m_IsPressed = false;
    private bool m_IsStill;
    private bool m_ToMessageBox;
    private float m_PressTime;
    private Vector3 m_PressPosition;
    private Vector3 m_LastPosition;

    private void Update()
    {
        bool isPressed = Input.GetMouseButton(0);
        // Nothing is done while the button stays up.
        if (!isPressed && !m_IsPressed)
        {
            return;
        }

        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Z is dropped so that distances and the change test stay in the screen plane.
        position.z = 0f;
        CMessageBox messageBox = m_GameLogic.m_MessageBox;

        if (!m_IsPressed)
        {
            m_IsPressed = true;
            m_IsStill = true;
            m_PressTime = 0f;
            m_PressPosition = m_LastPosition = position;
            // a press goes with all its moves and its release to the message box or to the game
            m_ToMessageBox = messageBox.IsShown();

            if (m_ToMessageBox)
            {
                messageBox.HandleInputShortSelect(position);
            }
            else
            {
                m_GameLogic.OnInputShortSelect(position);
            }
            if (m_TouchParticle != null)
            {
                m_TouchParticle.OnInputShortSelect(position);
                m_TouchParticle.UpdateInputPosition(position);
            }
        }
        else if (isPressed)
        {
            // The press frame sets the time to zero, so time counts from the frame after the
            // press.
            m_PressTime += Time.deltaTime;
            if (position != m_LastPosition)
            {
                m_LastPosition = position;
                // Once the press leaves the radius it stays not still, even if it comes back.
                m_IsStill = m_IsStill && (position - m_PressPosition).sqrMagnitude < STILL_DISTANCE * STILL_DISTANCE;

                if (m_ToMessageBox)
                {
                    messageBox.HandleInputMoving(position);
                }
                else
                {
                    m_GameLogic.OnInputMoving(0, position);
                }
                if (m_TouchParticle != null)
                {
                    m_TouchParticle.UpdateInputPosition(position);
                }
            }
            // Clearing m_IsStill makes the long select fire only once per press. The message box
            // never gets one.
            if (m_IsStill && m_PressTime >= LONG_SELECT_TIME)
            {
                m_IsStill = false;
                if (!m_ToMessageBox)
                {
                    m_GameLogic.OnInputLongSelect(position);
                }
            }
        }
        else
        {
            // The release uses the position from the frame the button went up.
            m_IsPressed = false;
            Vector3 direction = position - m_PressPosition;

            if (m_ToMessageBox)
            {
                messageBox.HandleInputReleased(position);
            }
            else
            {
                m_GameLogic.OnInputReleased(position);
                // Example: a press at (0,0) released at (100,120) after 0.2 s has a squared length
                // of 24400, which is at least 22500, so a swipe with direction (0.64, 0.77)
                // follows the release.
                if (m_PressTime < SWIPE_TIME && direction.sqrMagnitude >= SWIPE_DISTANCE * SWIPE_DISTANCE)
                {
                    m_GameLogic.OnInputSwipe(position, direction.normalized);
                }
            }
            if (m_TouchParticle != null)
            {
                m_TouchParticle.OnInputReleased(position);
            }
        }
    }
}
