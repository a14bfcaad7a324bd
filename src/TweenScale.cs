using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Scales its object from m_from to m_to over m_duration seconds of frames, then
/// calls m_action_complete (at the end of every pass when looping).
/// </summary>
public class TweenScale : MonoBehaviour
{
	public Vector3		m_from		= Vector3.one;
	public Vector3		m_to		= Vector3.one;
	public float		m_duration	= 0.3f;
	public bool			m_is_loop;
	public UnityAction	m_action_complete;

	float	m_time;
	bool	m_is_play;

	public void ResetStart()
	{
		m_is_play				= false;
		m_time					= 0f;
		transform.localScale	= m_from;
	}

	public void Play()
	{
		m_time					= 0f;
		m_is_play				= true;
		transform.localScale	= m_from;
	}

	void Update()
	{
		if (!m_is_play)
		{
			return;
		}

		m_time					+= Time.deltaTime;
		float rate				= (m_time >= m_duration) ? 1f : m_time / m_duration;
		transform.localScale	= Vector3.Lerp(m_from, m_to, rate);

		if (rate >= 1f)
		{
			m_time		= 0f;
			m_is_play	= m_is_loop;
			if (m_action_complete != null)
			{
				m_action_complete();
			}
		}
	}
}
