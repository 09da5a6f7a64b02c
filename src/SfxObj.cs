/*
 * Runs a tk2d sprite clip as a one-shot effect. When the clip ends, the object is destroyed, or
 * only deactivated if marked hidden so Play can reuse it.
 */
using UnityEngine;

public class SfxObj : MonoBehaviour
{
	private tk2dSpriteAnimator anim;
	public bool		bHide = false;

	void Awake ()
	{
		anim = gameObject.GetComponent<tk2dSpriteAnimator> ();
		anim.AnimationCompleted = AnimationCompletedDelegate;
	}

	void Update ()
	{
	}

	public void SetHide( bool bSet )
	{
		bHide = bSet;
		gameObject.SetActive(!bSet);
	}

	public void AnimationCompletedDelegate (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
	{
		if (bHide) {
			gameObject.SetActive(false);
		} else {
			DestroyObject (gameObject);
		}
	}

	public void Play()
	{
		gameObject.SetActive(true);
		// Stopping first makes Play restart the clip from its first frame even while it is still
		// running.
		anim.Stop ();
		anim.Play ();
	}
}
