/*
 * Draws one digit as two stacked quads cut from a vertical strip texture and animates a rolling
 * change to a new digit. Start builds the mesh; Up or Down records the target and enables the
 * component, and Update advances m_Progress (or takes m_ManualProgress), redraws, and on reaching
 * 1 commits the digit and disables itself. SetDigit, Up and Down each first call FinishAnimation,
 * so a running roll always completes before the next starts.
 */
using UnityEngine;


public class CDigitAnimation : MonoBehaviour
{
	public int m_Digit;
	public AnimationCurve m_ChangeAnimation;
    /// <summary>
    /// When set, this replaces the time-based progress each frame; a value of 1 or more ends the
    /// roll on that frame.
    /// </summary>
    public float? m_ManualProgress;

	private enum EState
	{
		INACTIVE,
		UP,
		DOWN
	}

	private EState m_State;
	private float m_Progress;
	private int m_NewDigit;
	
	private bool m_WasStarted;
	private Mesh m_Mesh;

	public Vector2 m_Size = new Vector2(18, 36);
	public float m_DigitHeight = 0.09090909f;
	public float m_DigitOffset = 0.09090909f;

	public float m_ChangeTime = 0.5f;
	

	void Start()
	{
		m_Mesh = new Mesh();

		Vector3[] vertices = new Vector3[8];
		Vector2[] uvs = new Vector2[8];
		// Two quads of two triangles each: vertices 0–3 form the upper part and 4–7 the lower;
		// positions and UVs start zeroed and are filled by UpdateMesh.
		int[] triangles = new int[12] {3, 1, 0, 2, 1, 3, 7, 5, 4, 6, 5, 7};

		m_Mesh.vertices = vertices;
		m_Mesh.uv = uvs;
		m_Mesh.triangles = triangles;

		GetComponent<MeshFilter>().mesh = m_Mesh;

		m_Progress = 0.0f;
		m_State = EState.INACTIVE;

		m_WasStarted = true;

		UpdateMesh(true);
	}

	void Update()
	{
		switch (m_State)
		{
			case EState.UP:
				// Clamp01 makes progress land exactly on 1; with m_ChangeTime 0.5 and a 0.1 s
				// frame it rises 0.2 per frame and completes on the fifth.
				m_Progress = !m_ManualProgress.HasValue ? Mathf.Clamp01(m_Progress += Time.deltaTime / m_ChangeTime)  : m_ManualProgress.Value;
				if (m_Progress >= 1.0f)
				{
					m_Progress = 0.0f;
					m_Digit = m_NewDigit;

					m_State = EState.INACTIVE;
					enabled = false;
				}

				UpdateMesh(true);
				break;
			case EState.DOWN:
				m_Progress = !m_ManualProgress.HasValue ? Mathf.Clamp01(m_Progress += Time.deltaTime / m_ChangeTime) : m_ManualProgress.Value;
				if (m_Progress >= 1.0f)
				{
					m_Progress = 0.0f;
					m_Digit = m_NewDigit;

					m_State = EState.INACTIVE;
					enabled = false;
				}

				UpdateMesh(false);
				break;
		}

		if (m_WasStarted)
		{
			// If the target equals the shown digit, the pending roll is dropped and the digit is
			// redrawn at rest.
			if(m_Progress > 0.0f  || m_State != EState.INACTIVE)
			{
				if (m_Digit == m_NewDigit)
				{
					m_Progress = 0.0f;
					m_State = EState.INACTIVE;
					
					UpdateMesh(true);
				}
			}
		}
	}

	private void UpdateMesh(bool up)
	{
		if (!m_WasStarted)
		{
			return;
		}

		int digitTop = up ? m_Digit : m_NewDigit;
		int digitBottom = up ? m_NewDigit : m_Digit;
		// UP reads the curve from its end and swaps which digit sits above, so the roll runs the
		// opposite way to DOWN.
		float offset = m_ChangeAnimation.Evaluate(up ? (1.0f - m_Progress) : m_Progress);

		Vector3[] vertices = m_Mesh.vertices;
		Vector2[] uvs = m_Mesh.uv;

		float w = m_Size.x * 0.5f;
		float h = m_Size.y * 0.5f;
		
		vertices[0] = new Vector3(-w, h, 0.0f);
		// The quads meet at y = h - offset*height: with height 36 and offset 0.25, vertices 1, 2,
		// 4 and 7 all sit at y 9, giving a 9-unit top and a 27-unit bottom.
		vertices[1] = new Vector3(-w, -h + (1.0f - offset) * m_Size.y, 0.0f);
		vertices[2] = new Vector3(w, -h + (1.0f - offset) * m_Size.y, 0.0f);
		vertices[3] = new Vector3(w, h, 0.0f);
		vertices[4] = new Vector3(-w, h - offset * m_Size.y, 0.0f);
		vertices[5] = new Vector3(-w, -h, 0.0f);
		vertices[6] = new Vector3(w, -h, 0.0f);
		vertices[7] = new Vector3(w, h - offset * m_Size.y, 0.0f);

		// Digit n starts at n × m_DigitHeight in the texture; the top quad samples its first
		// offset × m_DigitOffset and the bottom quad the rest.
		uvs[0] = new Vector2(0.0f, m_DigitHeight * digitTop + m_DigitOffset * offset);
		uvs[1] = new Vector2(0.0f, m_DigitHeight * digitTop);
		uvs[2] = new Vector2(1.0f, m_DigitHeight * digitTop);
		uvs[3] = new Vector2(1.0f, m_DigitHeight * digitTop + m_DigitOffset * offset);

		uvs[4] = new Vector2(0.0f, m_DigitHeight * digitBottom + m_DigitOffset);
		uvs[5] = new Vector2(0.0f, m_DigitHeight * digitBottom + m_DigitOffset * offset);
		uvs[6] = new Vector2(1.0f, m_DigitHeight * digitBottom + m_DigitOffset * offset);
		uvs[7] = new Vector2(1.0f, m_DigitHeight * digitBottom + m_DigitOffset);

		m_Mesh.vertices = vertices;
		m_Mesh.uv = uvs;
	}

	public void SetDigit(int digit)
	{
		FinishAnimation();

		m_Digit = digit;
		UpdateMesh(true);
	}

	public void Up(int newDigit)
	{
		FinishAnimation();
		m_State = EState.UP;
		enabled = true;

		m_NewDigit = newDigit;
	}

	public void Down(int newDigit)
	{
		FinishAnimation();

		m_State = EState.DOWN;
		enabled = true;

		m_NewDigit = newDigit;
	}

	public bool IsAnimating()
	{
		return (m_State != EState.INACTIVE);
	}

	/// <summary>
	/// Jumps a running roll to its end so the next call starts from a committed m_Digit; does
	/// nothing when inactive.
	/// </summary>
	private void FinishAnimation()
	{
		switch (m_State)
		{
			case EState.UP:
				m_Progress = 0.0f;
                m_Digit = m_NewDigit; 
				m_State = EState.INACTIVE;
				UpdateMesh(true);
				enabled = false;
				break;
			case EState.DOWN:
				m_Progress = 0.0f;
                m_Digit = m_NewDigit;
				m_State = EState.INACTIVE;
				UpdateMesh(false);
				enabled = false;
				break;
		}
	}
}
