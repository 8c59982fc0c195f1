/*
 * Tests whether a 2D point lies inside a touch region centred on this object's transform. The
 * region is an axis-aligned box, a rotated box or a circle. Awake copies the base size and squared
 * radius into working values, SetScale rescales them from the base values, and IsTouched tests
 * against the working values. The editor gizmo always outlines the unscaled base shape. For the
 * rotated box, IsTouched rebuilds the inverse rotation matrix only when the transform's rotation
 * has changed since the last test.
 */
using UnityEngine;

public class CTouchCollider : MonoBehaviour
{
    public bool m_Touchable;
    public ETouchColliderType m_Type;
    public Vector2 m_BaseSize;
    public float m_BaseRadius;

    private Vector2 m_Size;
    /// <summary>
    /// Kept squared so the circle test compares against sqrMagnitude without a square root.
    /// </summary>
    private float m_RadiusSqr;

    /// <summary>
    /// Rotation seen at the last rebuild, compared each test to decide whether m_InverseTRS is
    /// stale.
    /// </summary>
    private Quaternion m_LastOrientation;
    private Matrix4x4 m_InverseTRS;

    private void Awake()
	{
        m_Size = m_BaseSize;
        m_RadiusSqr = m_BaseRadius * m_BaseRadius;
	}

    private void UpdateOrientation()
    {
        if (m_Type == ETouchColliderType.OBB && m_LastOrientation != transform.rotation)
        {
            m_LastOrientation = transform.rotation;
            // Holds the inverse rotation only, because IsTouched removes translation first by
            // subtracting the position.
            m_InverseTRS = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;

        if (m_Type == ETouchColliderType.CIRCLE)
        {
            Vector3 pos0 = transform.position + m_BaseRadius * new Vector3(Mathf.Cos(0f), Mathf.Sin(0f), 0f);
            Vector3 pos1;
            // Runs 65 times from angle 0 to 2π, so the last point lands back on the first and the
            // outline closes.
            for (int idx = 0; idx <= 64; ++idx)
            {
                float angle = Mathf.PI * 2.0f / 64.0f * idx;
                pos1 = transform.position + m_BaseRadius * new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f);

                Gizmos.DrawLine(pos0, pos1);
                pos0 = pos1;
            }
        }
        else
        {
            Matrix4x4 trs = Matrix4x4.TRS(Vector3.zero, transform.rotation, Vector3.one);

            Vector3 pos0 = transform.position + trs.MultiplyPoint(0.5f * new Vector3(m_BaseSize.x, m_BaseSize.y, 0f));
            Vector3 pos1 = transform.position + trs.MultiplyPoint(0.5f * new Vector3(m_BaseSize.x, -m_BaseSize.y, 0f));
            Vector3 pos2 = transform.position + trs.MultiplyPoint(0.5f * new Vector3(-m_BaseSize.x, -m_BaseSize.y, 0f));
            Vector3 pos3 = transform.position + trs.MultiplyPoint(0.5f * new Vector3(-m_BaseSize.x, m_BaseSize.y, 0f));

            Gizmos.DrawLine(pos0, pos1);
            Gizmos.DrawLine(pos1, pos2);
            Gizmos.DrawLine(pos2, pos3);
            Gizmos.DrawLine(pos3, pos0);
        }
    }

	/// <summary>
	/// Uses only the ray origin as the touch point and respects m_Touchable.
	/// </summary>
	public bool IsTouched(Ray ray)
	{
        return IsTouched(ray.origin, false);
	}

    public bool IsTouched(Vector3 touchPosition, bool ignoreTouchable = false)
    {
        UpdateOrientation();

        // An inactive object never reports a touch; ignoreTouchable lets a caller test the shape
        // while m_Touchable is false.
        if ((!m_Touchable && !ignoreTouchable) || !gameObject.active)
        {
            return false;
        }

        switch (m_Type)
        {
            case ETouchColliderType.AABB:
            // Rotation is ignored. Edges are inclusive, so a point exactly on the border counts as
            // touched.
            return
                transform.position.x - m_Size.x * 0.5f <= touchPosition.x &&
                transform.position.x + m_Size.x * 0.5f >= touchPosition.x &&
                transform.position.y - m_Size.y * 0.5f <= touchPosition.y &&
                transform.position.y + m_Size.y * 0.5f >= touchPosition.y;

            case ETouchColliderType.OBB:
            {
                Vector3 p = touchPosition - transform.position;
                // Depth is dropped so the test is purely in the XY plane.
                p.z = 0f;
                Vector3 p1 = m_InverseTRS.MultiplyPoint(p);

                return -m_Size.x * 0.5f <= p1.x && m_Size.x * 0.5f >= p1.x && -m_Size.y * 0.5f <= p1.y && m_Size.y * 0.5f >= p1.y;
            }

            case ETouchColliderType.CIRCLE:
            // The cast to Vector2 discards z, so only XY distance counts.
            return ((Vector2)(touchPosition - transform.position)).sqrMagnitude <= m_RadiusSqr;

            default:
            return false;
        }
    }

    public void SetScale(float x, float y)
    {
        m_Size = new Vector2(m_BaseSize.x * x, m_BaseSize.y * y);
        // The radius scales by the mean of x and y. Base radius 2 with x = 1 and y = 3 gives 2 ×
        // 0.5 × 4 = 4, stored as 16.
        m_RadiusSqr = m_BaseRadius * 0.5f * (x + y);
        m_RadiusSqr = m_RadiusSqr * m_RadiusSqr;
    }
}
