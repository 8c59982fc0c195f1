/*
 * Drags an object by touch and lets it glide and spring back after release. A touch stores the
 * offset between the object and the touch point. While that offset exists, OnInputMoving moves the
 * object, and each step's movement is kept as momentum. After release, Update adds that momentum
 * plus a spring pull toward the min/max area, then shrinks the momentum by friction. Positions are
 * always clamped to the area widened by m_MaxOverflow.
 */
using UnityEngine;

public class CMoveArea : MonoBehaviour
{
    public CInputHandleElement  m_TouchArea;
    public GameObject           m_ObjectToMove;
    public float                m_FrictionForceMultiplicator;   
    public float                m_SpringForceMultiplicator;

    public Vector2              m_PositionMin;
    public Vector2              m_PositionMax;
    public Vector2              m_MaxOverflow;

    /// <summary>
    /// Null while untouched; this null check switches between dragging and the release physics in
    /// FixPosition.
    /// </summary>
    Vector2?                    m_TouchedOffset;
    Vector2                     m_CurrentForce; 

    void Start ()
    {
        m_TouchArea.OnTouched   += HandleOnTouched;
        m_TouchArea.OnTouchLost += HandleOnTouchLost;
    }

    private void HandleOnTouchLost( GameObject sender, Vector3 position )
    {
        m_TouchedOffset = null;
    }

    private void HandleOnTouched( GameObject sender, Vector3 position )
    {
        // Keeping the offset stops the object from jumping so its origin sits under the finger.
        m_TouchedOffset = Utils.GetVector2( m_ObjectToMove.transform.localPosition - position );
    }


    void Update ()
    {
        if ( !this.enabled )
            return;

        FixPosition();
    }


    public void OnInputMoving( Vector3 position )
    {
        if ( !this.enabled )
            return;

        if ( m_TouchedOffset != null )
        {
            SetPosition( Utils.GetVector2( Utils.AddVector2( position, m_TouchedOffset.Value ) ) );
        }
    }

    void FixPosition ()
    {
        if ( m_TouchedOffset == null ) //If we don't touch...
        {
            ClearForceIfOverFlow();

            Vector2 velocity = m_CurrentForce;
            Vector3 position = m_ObjectToMove.transform.localPosition;

            //Let's make some spring forces to re-position object in our area
            if ( position.x < m_PositionMin.x )
            {
                // Example: min 0, position -4, multiplier 0.5 gives a pull of +2 this frame, so
                // the pull weakens as the object nears the edge.
                velocity.x += (m_PositionMin.x - position.x) * m_SpringForceMultiplicator;
            }
            else if ( position.x > m_PositionMax.x )
            {
                velocity.x += (m_PositionMax.x - position.x) * m_SpringForceMultiplicator;
            }

            if ( position.y < m_PositionMin.y )
            {
                velocity.y += (m_PositionMin.y - position.y ) * m_SpringForceMultiplicator;
            }
            else if ( position.y > m_PositionMax.y )
            {
                velocity.y += (m_PositionMax.y - position.y ) * m_SpringForceMultiplicator;
            }

            // Zero velocity means the object is at rest inside the area, so no write is needed.
            if ( velocity.sqrMagnitude > 0 )
            {
                UpdatePosition( Utils.GetVector2( position ) + velocity );
            }

            // A multiplier below 1 makes the momentum decay each frame; for example, 0.9 leaves 10
            // units at 9 and then 8.1.
            m_CurrentForce *= m_FrictionForceMultiplicator;
        }
    }

    void ClearForceIfOverFlow()
    {
        Vector3 position = m_ObjectToMove.transform.localPosition;
        // This small margin treats an object that was clamped exactly onto the overflow edge as
        // hitting it, so its momentum stops there.
        float sign       = 0.001f;

        if ( position.x < m_PositionMin.x - m_MaxOverflow.x + sign  || position.x > m_PositionMax.x + m_MaxOverflow.x - sign )
        {
            m_CurrentForce.x = 0;
        }

        if ( position.y < m_PositionMin.y - m_MaxOverflow.y + sign || position.y > m_PositionMax.y + m_MaxOverflow.y - sign )
        {
            m_CurrentForce.y = 0;
        }
    }

    void SetPosition( Vector2 position )
    {
        Vector2 fixedPosition  = FixPosition( position );
        Vector2 previousPosition = Utils.GetVector2( m_ObjectToMove.transform.localPosition );

        UpdatePosition( fixedPosition );

        // Measured after clamping, so momentum never points past the overflow limit.
        m_CurrentForce = fixedPosition - previousPosition;
    }

    void UpdatePosition( Vector2 position )
    {
        Vector3 localPosition = m_ObjectToMove.transform.localPosition;
        
        Vector2 fixedPosition = FixPosition( position );

        localPosition.x = fixedPosition.x;
        localPosition.y = fixedPosition.y;

        m_ObjectToMove.transform.localPosition = localPosition;
    }

    Vector2 FixPosition( Vector2 position )
    {
        Vector2 fixedPosition;

        // The allowed range is the area plus overflow on each side; for example, min 0, max 10 and
        // overflow 2 give -2 to 12.
        fixedPosition.x = Mathf.Clamp( position.x, m_PositionMin.x - m_MaxOverflow.x, m_PositionMax.x + m_MaxOverflow.x );
        fixedPosition.y = Mathf.Clamp( position.y, m_PositionMin.y - m_MaxOverflow.y, m_PositionMax.y + m_MaxOverflow.y );

        return fixedPosition;
    }

}
