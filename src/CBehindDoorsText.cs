/*
 * Holds only inspector data, a start position, an end position and a move speed, with no behaviour
 * of its own.
 */
using UnityEngine;

public class CBehindDoorsText : MonoBehaviour
{
    public Vector3 m_StartPosition;
    public Vector3 m_EndPosition;

    public float m_MoveSpeed;
}
