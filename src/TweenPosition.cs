using UnityEngine;

/// <summary>
/// Tweens its object's local position.
/// </summary>
public class TweenPosition : Tween
{
	protected override void SetValue(Vector3 value)
	{
		transform.localPosition = value;
	}
}
