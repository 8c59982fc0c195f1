/*
 * A difficulty button that reports a difficulty through OnSelect, either when the button itself is
 * selected or when its handle is dragged and released above or below the handle. Set shows the
 * diode and handle and makes the handle touchable only while the button is on, and passes the
 * opposite state to the base SetEnabled.
 */
using System;
using UnityEngine;


public class CDifficultyButton : CGuiControl
{
	public EGameDifficulty m_GameDifficulty;
	public tk2dSprite m_SpriteDiode;
	public tk2dSprite m_SpriteHandle;
	public CInputHandleElement m_InputHandleElementHandle;

	public event Action<EGameDifficulty> OnSelect;

	private bool m_IsOn;

	private bool m_HandleSelected = false;

	
	protected override void HandleSelected()
	{
		if (OnSelect != null)
		{
			OnSelect(m_GameDifficulty);
		}
    }

	protected override void StartInternal()
	{
		Set(m_IsOn, false);
		m_SoundSelect = CAudioManager.Instance.m_Shared_Handle;	

		m_InputHandleElementHandle.OnSelected += HandleM_InputHandleElementHandleOnSelected;
		m_InputHandleElementHandle.OnReleased += HandleM_InputHandleElementHandleOnReleased;
	}

	private void HandleM_InputHandleElementHandleOnSelected(GameObject sender, Vector3 position)
	{
		m_HandleSelected = true;
	}

	private void HandleM_InputHandleElementHandleOnReleased(GameObject sender, Vector3 position)
	{
		EGameDifficulty newDifficulty = m_GameDifficulty;

		// A release above the handle moves one step toward Easy and a release below moves one step
		// toward Hard; this relies on the enum's integer order running from Easy to Hard, and a
		// release at the same height or past either end raises nothing.
		if (position.y > sender.transform.position.y && m_GameDifficulty > EGameDifficulty.Easy)
		{
			newDifficulty = (EGameDifficulty)(((int)m_GameDifficulty) - 1);
		}
		else if (position.y < sender.transform.position.y && m_GameDifficulty < EGameDifficulty.Hard)
		{
			newDifficulty = (EGameDifficulty)(((int)m_GameDifficulty) + 1);
		}

		if (newDifficulty != m_GameDifficulty && OnSelect != null)
		{
			OnSelect(newDifficulty);
		}

		m_HandleSelected = false;
	}

	public void Set(bool isOn, bool playSound = true)
	{
		m_IsOn = isOn;
		m_SpriteDiode.gameObject.SetActive(m_IsOn);
		m_SpriteHandle.gameObject.SetActive(m_IsOn);
		m_InputHandleElementHandle.m_TouchCollider.m_Touchable = m_IsOn;

		SetEnabled(!m_IsOn);
		SetTexture();

		if (isOn && playSound && m_SoundSelect != null)
		{
			m_SoundSelect.PlayOneShot(m_SoundSelect.clip);
		}
	}

	protected override void SetTexture()
	{
		bool state = m_IsOn;
        m_Texture.gameObject.SetActive(!state);
        m_TextureLeapOver.gameObject.SetActive(state);
	}

	/// <summary>
	/// The button also counts as selected while its handle is held, from press until release.
	/// </summary>
	public override bool IsSelected()
	{
		return base.IsSelected() || m_HandleSelected;
	}
}
