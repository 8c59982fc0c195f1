/*
 * A GUI button whose diode sprite is shown only while input is over the button. The diode is
 * refreshed each time the base class refreshes the button's texture.
 */
using UnityEngine;

public class CButtonWithDiode : CGuiButton
{
    public tk2dSprite m_SpriteDiode;

    protected override void SetTexture()
    {
        base.SetTexture();

        var inputOver = IsInputOver();
        m_SpriteDiode.gameObject.SetActive(inputOver);
    }
}
