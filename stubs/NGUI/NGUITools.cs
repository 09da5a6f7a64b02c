// Stands in for the NGUI plug-in's NGUITools: PlaySound and AddChild.
using UnityEngine;

public static class NGUITools
{
	static AudioSource s_source;

	/// <summary>Plays the clip on the scene's "NGUI Sound" object (made when missing) and returns its
	/// AudioSource; a volume of 0.01 or less plays nothing and gives null.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		if (!s_source)
		{
			GameObject go = GameObject.Find("NGUI Sound");
			if (go == null) go = new GameObject("NGUI Sound");
			s_source = go.GetComponent<AudioSource>();
			if (s_source == null) s_source = go.AddComponent<AudioSource>();
		}
		s_source.clip = clip;
		s_source.volume = volume;
		s_source.loop = false;
		s_source.Play();
		return s_source;
	}

	/// <summary>A copy of prefab under parent, at its origin with no rotation and unit scale, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
