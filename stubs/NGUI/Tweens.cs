// Stands in for the NGUI plug-in's UITweener and its TweenAlpha, TweenColor and TweenScale: Begin
// adds or reuses the tween on an object and it moves the value from where it is to `to` over the
// duration, frame by frame, on unscaled time (it keeps going while the game is paused).
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;

	float m_fFactor;
	float m_fDir = 1f;
	float m_fLastTime;

	/// <summary>Plays forward from where the tween is.</summary>
	public void Play()
	{
		m_fDir = 1f;
		m_fLastTime = Time.realtimeSinceStartup;
		enabled = true;
	}

	/// <summary>Sets the value at this point of the way, 0 = from, 1 = to.</summary>
	protected abstract void Sample(float fFactor);

	/// <summary>The tween of type T on go (added if missing), restarted from 0 as a single run.</summary>
	protected static T Begin<T>(GameObject go, float fDuration) where T : UITweener
	{
		T tw = go.GetComponent<T>();
		if (tw == null) tw = go.AddComponent<T>();
		tw.style = Style.Once;
		tw.duration = fDuration;
		tw.m_fFactor = 0f;
		tw.Play();
		return tw;
	}

	/// <summary>A zero duration sets the end value at once.</summary>
	protected void Finish()
	{
		if (duration > 0f) return;
		Sample(1f);
		enabled = false;
	}

	void OnEnable()
	{
		m_fLastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float fNow = Time.realtimeSinceStartup;
		float fDelta = fNow - m_fLastTime;
		m_fLastTime = fNow;
		if (duration <= 0f) { Sample(1f); enabled = false; return; }

		m_fFactor += m_fDir * fDelta / duration;
		if (style == Style.Once)
		{
			if (m_fFactor >= 1f - 1e-4f) { m_fFactor = 1f; Sample(1f); enabled = false; return; }
		}
		else if (style == Style.Loop)
		{
			if (m_fFactor > 1f) m_fFactor -= (float)System.Math.Floor(m_fFactor);
		}
		else
		{
			if (m_fFactor > 1f) { m_fFactor = 2f - m_fFactor; m_fDir = -1f; }
			else if (m_fFactor < 0f) { m_fFactor = -m_fFactor; m_fDir = 1f; }
		}
		Sample(m_fFactor);
	}
}

/// <summary>Fades the object's UIWidget alpha.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : 1f; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; }
	}

	protected override void Sample(float fFactor) { value = Mathf.Lerp(from, to, fFactor); }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tw = Begin<TweenAlpha>(go, duration);
		tw.from = tw.value;
		tw.to = alpha;
		tw.Finish();
		return tw;
	}
}

/// <summary>Changes the object's UIWidget colour.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void Sample(float fFactor) { value = Color.Lerp(from, to, fFactor); }

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tw = Begin<TweenColor>(go, duration);
		tw.from = tw.value;
		tw.to = color;
		tw.Finish();
		return tw;
	}
}

/// <summary>Scales the object's transform (localScale).</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float fFactor) { transform.localScale = Vector3.Lerp(from, to, fFactor); }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tw = Begin<TweenScale>(go, duration);
		tw.from = go.transform.localScale;
		tw.to = scale;
		tw.Finish();
		return tw;
	}
}
