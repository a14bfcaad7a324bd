using UnityEngine;

/// <summary>
/// Tweens its object's local scale, from and to full size until set.
/// </summary>
public class TweenScale : Tween
{
	public TweenScale()
	{
		m_from	= Vector3.one;
		m_to	= Vector3.one;
	}

	protected override void SetValue(Vector3 value)
	{
		transform.localScale = value;
	}
}
