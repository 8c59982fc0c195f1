/*
 * A GUI toggle whose release plays the select sound, flips the checked state and raises
 * OnCheckedChange. The checked state and whether input is over the control decide which of up to
 * four sprites is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGuiCheckbox : CGuiControl
{
	public tk2dSprite m_TextureSelected;
	
	public tk2dSprite m_TextureSelectedLeapOver;
	
	public event System.Action OnCheckedChange;
	
	protected bool m_IsChecked = false;
	
    /// <summary>
    /// Setting the value from code only refreshes the sprites; OnCheckedChange is raised only from
    /// HandleReleased.
    /// </summary>
    public bool IsChecked
    {
        get { return m_IsChecked; }

        set
        {
            if (m_IsChecked != value)
            {
                m_IsChecked = value;
                SetTexture();
            }
        }
    }
	
	private Dictionary<tk2dSprite, bool> m_SettedTextures = new Dictionary<tk2dSprite, bool>();

	protected override void HandleReleased()
    {
		if (m_SoundSelect != null)
        {
            m_SoundSelect.PlayOneShot(m_SoundSelect.clip);
        }
		
		IsChecked = !m_IsChecked;
		
		if (OnCheckedChange != null)
		{
			OnCheckedChange();
		}
    }
	
	/// <summary>
	/// Several fields may point to the same sprite, so the requests are collected first and merged
	/// with OR. For example, a sprite used for both unchecked and checked stays active in both
	/// states.
	/// </summary>
	protected override void SetTexture()
	{
		bool isInputOver = IsInputOver();
		m_SettedTextures.Clear();
		
		if (m_TextureLeapOver != null)
		{
			SetTexture(m_Texture, !m_IsChecked && !isInputOver);
			SetTexture(m_TextureLeapOver, !m_IsChecked && isInputOver);
		}
		else
		{
			SetTexture(m_Texture, !m_IsChecked);
		}
		
		if (m_TextureSelectedLeapOver != null)
		{
			SetTexture(m_TextureSelected, m_IsChecked && !isInputOver);
			SetTexture(m_TextureSelectedLeapOver, m_IsChecked && isInputOver);
		}
		else
		{
			SetTexture(m_TextureSelected, m_IsChecked);
		}
		
		foreach (KeyValuePair<tk2dSprite, bool> value in m_SettedTextures)
		{
			value.Key.gameObject.SetActive(value.Value);
		}
	}
	
	private void SetTexture(tk2dSprite texture, bool isActive)
	{
		if (texture != null)
		{
			if (m_SettedTextures.ContainsKey(texture))
			{
				m_SettedTextures[texture] = m_SettedTextures[texture] || isActive;
			}
			else
			{
				m_SettedTextures[texture] = isActive;
			}
		}
	}
	
	/// <summary>
	/// Drops every OnCheckedChange subscriber.
	/// </summary>
	protected override void Clear()
	{
	    OnCheckedChange = null;
	}
}
