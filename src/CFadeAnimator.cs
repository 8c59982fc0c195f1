/*
 * Fades the alpha of a list of objects, using the tk2dSprite colour where one exists and the
 * renderer's material colour otherwise. Fade arms the component, then Update waits timeToStart
 * seconds and interpolates to the target over fadeTime, disabling itself when it arrives.
 */
using System.Collections.Generic;
using UnityEngine;


public class CFadeAnimator : MonoBehaviour
{
	public List<GameObject> m_ObjectsToFade;

	public float m_Alpha = 1.0f;
	private float m_FadeTime;
	private float m_FadeTo;
	private float m_TimeToStart;
	private float m_TimeFromStart;

	
	void Start()
	{
		UpdateAlpha(m_Alpha);
		enabled = false;
	}

	void Update()
	{
		if (!enabled)
		{
			return;
		}

		m_TimeFromStart += Time.deltaTime;
		if (m_TimeFromStart >= m_TimeToStart)
		{
			float timeFromAnimStart = m_TimeFromStart - m_TimeToStart;
			float delta = timeFromAnimStart / m_FadeTime;

			float newAlpha = 0.0f;

			if (delta >= 1.0f)
			{
				newAlpha = m_FadeTo;
				m_Alpha = m_FadeTo;
				enabled = false;
			}
			else
			{
				// The lerp starts from m_Alpha, which changes only when a fade ends or SetAlpha is
				// called; for example, a fade from 1 to 0 over 2 s gives 0.5 after 1 s.
				newAlpha = Mathf.Lerp(m_Alpha, m_FadeTo, delta);
			}
			UpdateAlpha(newAlpha);
		}
	}

	public void SetAlpha(float alpha)
	{
		m_Alpha = alpha;
		UpdateAlpha(alpha);
	}

	private void UpdateAlpha(float alpha)
	{
		foreach (GameObject gameObject in m_ObjectsToFade)
		{
			tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
			if (sprite != null)
			{
				Color color = sprite.color;
				color.a = alpha;
				sprite.color = color;
			}
			else
			{
				Renderer renderer = gameObject.renderer;
				Color color = renderer.material.color;
				color.a = alpha;
				renderer.material.color = color;
			}
		}
	}

	public void Fade(float fadeTo, float fadeTime, float timeToStart)
	{
		m_FadeTime = fadeTime;
		m_FadeTo = fadeTo;
		m_TimeToStart = timeToStart;
		m_TimeFromStart = 0.0f;

		enabled = true;
	}
}
