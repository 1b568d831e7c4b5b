using UnityEngine;

/// <summary>
/// Base of the O animations: the duration and ease that every tween of the animation takes.
/// </summary>
public abstract class OAnimation : MonoBehaviour
{
	public float animationDuration = 1f;
	public LeanTweenType easeType = LeanTweenType.linear;

	public abstract void ResetAnimation();
	public abstract void DoAnimation();

	protected void ApplyBaseSettings(LTDescr tween)
	{
		tween.setEase(easeType);
	}
}
