using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves a value of its object from m_from to m_to over m_duration seconds of frames, then calls
/// m_action_complete. TweenPosition and TweenScale say which value.
/// </summary>
public abstract class Tween : MonoBehaviour
{
	public Vector3		m_from;
	public Vector3		m_to;
	public float		m_duration	= 0.3f;
	public UnityAction	m_action_complete;

	float	m_time;
	bool	m_is_play;

	protected abstract void SetValue(Vector3 value);

	public void ResetStart()
	{
		m_is_play	= false;
		m_time		= 0f;
		SetValue(m_from);
	}

	public void Play()
	{
		m_time		= 0f;
		m_is_play	= true;
		SetValue(m_from);
	}

	void Update()
	{
		if (!m_is_play)
		{
			return;
		}

		m_time		+= Time.deltaTime;
		float rate	= (m_time >= m_duration) ? 1f : m_time / m_duration;
		SetValue(Vector3.Lerp(m_from, m_to, rate));

		if (rate >= 1f)
		{
			m_is_play	= false;
			if (m_action_complete != null)
			{
				m_action_complete();
			}
		}
	}
}
