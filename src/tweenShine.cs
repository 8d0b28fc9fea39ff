/*
 * Shows a shine effect by activating this object and playing its scale and alpha tweens forward,
 * then hides it two seconds later; the tweens can also be reversed.
 */
using UnityEngine;

public class tweenShine : MonoBehaviour
{
	[SerializeField]
	private TweenScale scale;
	[SerializeField]
	private TweenAlpha alpha;
	public void PlayTweenShine()
	{
		gameObject.SetActive(true);
		PlayForwardTween();
		// The method is looked up by its name string, so renaming DisableObject silently stops the
		// delayed hide.
		Invoke("DisableObject", 2F);
	}

	private void PlayForwardTween()
	{
		scale.enabled = true;
		scale.PlayForward();
		alpha.enabled = true;
		alpha.PlayForward();
	}
	public void PlayReverseTween()
	{
		scale.enabled = false;
		scale.enabled = true;
		scale.PlayReverse();
		alpha.enabled = false;
		alpha.enabled = true;
		alpha.PlayReverse();
	}
	public void DisableObject()
	{
		gameObject.SetActive(false);
	}
}
