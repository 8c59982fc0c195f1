/*
 * Slides the front doors between closed and opened positions and, once they are open, scrolls the
 * text behind them. Update moves m_Progress between 0 and 1 at m_OpenSpeed per second; finishing
 * an opening resets a delay timer and enables the touch-driven move area, while finishing a
 * closing disables it. After m_RunTextAfterTime seconds open, the current text rises on its own
 * until a touch sets its speed to zero. OpenDoors and CloseDoors either start the slide with a
 * sound or, with isSet, jump straight to the end state.
 */
using UnityEngine;


public class CDoors : MonoBehaviour
{
	public float m_OpenSpeed = 2.0f;
	public float m_RunTextAfterTime = 1.0f;

	public Vector3 m_ClosedPosition = new Vector3(0.0f, 0.0f, 0.0f);
	public Vector3 m_OpenedPosition = new Vector3(-400.0f, 0.0f, 0.0f);
		
	public CBehindDoorsText m_Text;
	public CMoveArea m_TextMoveArea;
	public GameObject m_DoorsBehind;
	public GameObject m_DoorsFront;

	private EDoorsState m_DoorsState;
	private float m_Progress;

	private CBehindDoorsText m_CurrentText;
	private float m_MoveSpeed = 0.0f;

	private float m_TimeFromOpen = 0.0f;

	
	void Start()
	{
		CloseDoors(true);

		// A touch stops the automatic scroll; only SetTexts restores the speed.
		m_TextMoveArea.m_TouchArea.OnTouched += delegate(GameObject sender, Vector3 position)
			{
				m_MoveSpeed = 0.0f;
			};

		// Drag limits come from the text's own start and end positions, reduced to 2D.
		m_TextMoveArea.m_PositionMax = Utils.GetVector2(m_Text.m_EndPosition);
		m_TextMoveArea.m_PositionMin = Utils.GetVector2(m_Text.m_StartPosition);
	}

	void Update()
	{
		UpdateDoorsOpening();

		if (m_DoorsState == EDoorsState.Opened && m_CurrentText != null)
		{
			if (m_TimeFromOpen < m_RunTextAfterTime)
			{
				m_TimeFromOpen += Time.deltaTime;
			}
			if (m_TimeFromOpen >= m_RunTextAfterTime)
			{
				UpdateText();
			}
		}
	}

	private void UpdateDoorsOpening()
	{
		if (m_DoorsState == EDoorsState.Opening || m_DoorsState == EDoorsState.Closing)
		{
			Vector3 deltaVector = (m_OpenedPosition - m_ClosedPosition);
			// With speed 2 and a 0.1 s frame, progress changes by 0.2, so a full slide takes 0.5
			// s; the sign picks opening or closing.
			float deltaAlpha = m_OpenSpeed * Time.deltaTime * ((m_DoorsState == EDoorsState.Opening) ? 1.0f : -1.0f);
			m_Progress += deltaAlpha;

			bool animationFinished = false;
			if (m_Progress >= 1.0f)
			{
				m_Progress = 1.0f;
				animationFinished = true;
			}
			else if (m_Progress <= 0.0f)
			{
				m_Progress = 0.0f;
				animationFinished = true;
			}

			// Progress 0.5 with the default positions puts the doors at (-200, 0, 0).
			m_DoorsFront.transform.localPosition = m_ClosedPosition + deltaVector * m_Progress;
			if (animationFinished)
			{
				if (m_DoorsState == EDoorsState.Opening)
				{
					m_TimeFromOpen = 0.0f;
					m_DoorsState = EDoorsState.Opened;

					m_TextMoveArea.enabled = true;
					m_TextMoveArea.m_TouchArea.m_TouchCollider.m_Touchable = true;
				}
				else
				{
					m_DoorsState = EDoorsState.Closed;

					m_TextMoveArea.enabled = false;
					m_TextMoveArea.m_TouchArea.m_TouchCollider.m_Touchable = false;
				}
			}
		}
	}

	private void UpdateText()
	{
		if (m_MoveSpeed > 0.0f)
		{
			Vector3 position = m_CurrentText.gameObject.transform.localPosition;
			float delta = m_MoveSpeed * Time.deltaTime;

			position.y += delta;
			// The text rises by m_MoveSpeed per second and is held between its start and end
			// heights.
			position.y = Mathf.Clamp(position.y, m_CurrentText.m_StartPosition.y, m_CurrentText.m_EndPosition.y);

			m_CurrentText.gameObject.transform.localPosition = position;
		}
	}

	public void OnInputMoving(Vector3 position)
	{
		// Drags are forwarded only while the doors are fully open and a text is shown.
		if (m_DoorsState == EDoorsState.Opened && m_CurrentText != null)
		{
			m_TextMoveArea.OnInputMoving(position);
		}
	}

	public void OpenDoors(bool showDoorsBehind, bool isSet)
	{
		if (isSet)
		{
			m_DoorsFront.transform.localPosition = m_OpenedPosition;
			m_DoorsState = EDoorsState.Opened;
			m_Progress = 1.0f;
			m_TextMoveArea.enabled = true;
			m_TextMoveArea.m_TouchArea.m_TouchCollider.m_Touchable = true;
		}
		else if (m_DoorsState != EDoorsState.Opening && m_DoorsState != EDoorsState.Opened)
		{
			m_DoorsState = EDoorsState.Opening;
			CAudioManager.Instance.m_MainMenu_DoorSlide.Play();
		}

		// DisplayText puts the text back at its start position, so reopening restarts the scroll.
		m_DoorsBehind.SetActive(showDoorsBehind);
		if (showDoorsBehind)
		{
			DisplayText();
		}
	}

	private void DisplayText()
	{
		SetTexts(m_Text);
	}

	private void SetTexts(CBehindDoorsText textToDisplay)
	{
		m_CurrentText = textToDisplay;
		m_CurrentText.gameObject.transform.localPosition = m_CurrentText.m_StartPosition;

		m_Text.gameObject.SetActive(true);

		m_MoveSpeed = m_CurrentText.m_MoveSpeed;
	}
	
	public void CloseDoors(bool isSet)
	{
		if (isSet)
		{
			m_DoorsFront.transform.localPosition = m_ClosedPosition;
			m_DoorsState = EDoorsState.Closed;
			m_Progress = 0.0f;
		}
		else if (m_DoorsState != EDoorsState.Closing && m_DoorsState != EDoorsState.Closed)
		{
			m_DoorsState = EDoorsState.Closing;
			CAudioManager.Instance.m_MainMenu_DoorSlide.Play();
		}

		// The text is hidden on any close, instant or animated, while m_CurrentText keeps its
		// reference.
		m_Text.gameObject.SetActive(false);
	}
}
