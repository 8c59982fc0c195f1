/*
 * Pinch piece that remembers its color and tints its tk2dSprite, if one is present, from a table
 * indexed by the EPinchColor value.
 */
using UnityEngine;

public class CPinch : MonoBehaviour
{
    /// <summary>
    /// One entry per EPinchColor, in enum order; a value past the end of the table throws.
    /// </summary>
    private static readonly Color[] m_Colors = new Color[]
    {
        new Color(0.9f, 0.1f, 0.1f, 1f),
        new Color(0.1f, 0.8f, 0.1f, 1f),
        new Color(0.1f, 0.3f, 0.9f, 1f),
        new Color(1f, 0.9f, 0.1f, 1f),
        new Color(0.6f, 0.2f, 0.8f, 1f),
        new Color(0.1f, 0.9f, 0.9f, 1f),
        new Color(1f, 0.5f, 0f, 1f),
        new Color(1f, 0.5f, 0.7f, 1f)
    };

    public EPinchColor m_PinchColor;

    public void SetColor(EPinchColor pinchColor)
    {
        m_PinchColor = pinchColor;

        tk2dSprite sprite = GetComponent<tk2dSprite>();
        if (sprite != null)
        {
            sprite.color = m_Colors[(int)pinchColor];
        }
    }
}
