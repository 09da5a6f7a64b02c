// Stand-in for the 2D Toolkit sprite animator: plays blank clips of a fixed length on scaled time
// and calls AnimationCompleted when one ends.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Called when a clip reaches its end; the clip has stopped by then.</summary>
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip m_clip;
	float m_fTime;

	/// <summary>The tk2dSprite on the same object.</summary>
	public tk2dSprite Sprite { get { return GetComponent<tk2dSprite>(); } }
	public bool IsPlaying(string name) { return m_clip != null && m_clip.name == name; }

	/// <summary>The object's default clip.</summary>
	public void Play() { Play("Default"); }
	/// <summary>Starts the clip from its beginning, unless that clip is already playing.</summary>
	public void Play(string name)
	{
		if (IsPlaying(name)) return;
		m_clip = new tk2dSpriteAnimationClip(name);
		m_fTime = 0f;
	}
	public void Stop() { m_clip = null; }

	void Update()
	{
		if (m_clip == null) return;
		m_fTime += Time.deltaTime;
		if (m_fTime < tk2dSpriteAnimationClip.fLength) return;
		tk2dSpriteAnimationClip clip = m_clip;
		m_clip = null;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}
}
