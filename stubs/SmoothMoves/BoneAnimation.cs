// Stand-in for the SmoothMoves bone animation component: blank clips of a fixed length on scaled
// time that hold bones at the places the scene gives them, bone transforms found by name below the
// object, and the colour and texture state the game sets.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
	public class BoneAnimation : MonoBehaviour
	{
		/// <summary>Every blank clip lasts this long, in scaled seconds.</summary>
		public const float fClipLength = 0.5f;

		/// <summary>The clips playing, with the time each has played.</summary>
		readonly Dictionary<string, float> m_dicPlaying = new Dictionary<string, float>();

		/// <summary>The mesh tint (SetMeshColor).</summary>
		public Color meshColor = Color.white;
		/// <summary>Bone tints set by SetBoneColor, until RestoreOriginalBoneColor.</summary>
		public readonly Dictionary<string, (Color color, float weight)> dicBoneColor = new Dictionary<string, (Color color, float weight)>();
		/// <summary>Bone textures swapped in by SwapBoneTexture ("atlas/texture"), until RestoreBoneTexture.</summary>
		public readonly Dictionary<string, string> dicBoneTexture = new Dictionary<string, string>();

		/// <summary>A bone that a clip holds at a local position while it plays.</summary>
		[Serializable]
		public class BonePlace { public string clip, bone; public Vector3 pos; }
		/// <summary>Filled by the scene; Instantiate's copy keeps it. Bones no clip places stay where the scene put them.</summary>
		public List<BonePlace> listPlace = new List<BonePlace>();

		public bool isPlaying { get { return m_dicPlaying.Count > 0; } }
		public bool IsPlaying(string name) { return m_dicPlaying.ContainsKey(name); }

		/// <summary>Stops the other clips and plays this one; a clip already playing goes on from where it is.</summary>
		public void Play(string name)
		{
			float t;
			m_dicPlaying.TryGetValue(name, out t);
			m_dicPlaying.Clear();
			m_dicPlaying[name] = t;
			Place(name);
		}
		/// <summary>Plays this clip alongside the others; a clip already playing goes on from where it is.</summary>
		public void Blend(string name)
		{
			if (!m_dicPlaying.ContainsKey(name)) m_dicPlaying[name] = 0f;
			Place(name);
		}
		void Place(string name)
		{
			foreach (BonePlace p in listPlace)
			{
				Transform bone = p.clip == name ? GetBoneTransform(p.bone) : null;
				if (bone != null) bone.localPosition = p.pos;
			}
		}
		public void Stop() { m_dicPlaying.Clear(); }

		void Update()
		{
			foreach (string name in new List<string>(m_dicPlaying.Keys))
			{
				float t = m_dicPlaying[name] + Time.deltaTime;
				if (t >= fClipLength) m_dicPlaying.Remove(name);
				else m_dicPlaying[name] = t;
			}
		}

		/// <summary>The first transform of that name below this object (inactive ones included), or null.</summary>
		public Transform GetBoneTransform(string boneName) { return Find(transform, boneName); }
		static Transform Find(Transform t, string name)
		{
			foreach (Transform c in t)
			{
				if (c.name == name) return c;
				Transform found = Find(c, name);
				if (found != null) return found;
			}
			return null;
		}

		public void SetMeshColor(Color color) { meshColor = color; }
		public void SetBoneColor(string boneName, Color color, float blendingWeight) { dicBoneColor[boneName] = (color, blendingWeight); }
		public void RestoreOriginalBoneColor(string boneName) { dicBoneColor.Remove(boneName); }
		public void SwapBoneTexture(string boneName, string originalAtlas, string originalTexture, string newAtlas, string newTexture)
		{
			dicBoneTexture[boneName] = newAtlas + "/" + newTexture;
		}
		public void RestoreBoneTexture(string boneName) { dicBoneTexture.Remove(boneName); }
	}
}
