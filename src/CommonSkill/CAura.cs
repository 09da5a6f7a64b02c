/*
 * Holds one aura's radius, duration, value, target type and aura type, and scales the base
 * duration by a multiplier that starts at 1 and can be set or added to.
 */
using UnityEngine;

namespace CommonSkill
{
	[System.Serializable]
	public class CAura
	{
		public float			m_fEffRadius;
		public float			m_fDuration;
		public float			m_fValue1;		//위치, 데미지
		public TARGET_TYPE		m_targetType;
		public AURA_TYPE		m_type;
		public GameObject		m_effect;

		private float 			m_fDurationMod = 1;
		
		public CAura()
		{
		}
		
		/// <summary>
		/// Copies every setting except m_effect and m_fDurationMod, so this aura keeps its own
		/// effect object and duration multiplier.
		/// </summary>
		public void Set(CAura aura)
		{
			m_fEffRadius = aura.m_fEffRadius;
			m_fDuration = aura.m_fDuration;
			m_fValue1 = aura.m_fValue1;
			m_targetType = aura.m_targetType;
			m_type = aura.m_type;
		}

		public void SetDurationMod(float value)
		{
			m_fDurationMod = value;
		}

		public void AddDurationMod(float value)
		{
			m_fDurationMod += value;
		}

		public float GetDuration()
		{
			// Mods add up linearly: with a duration of 4 and one AddDurationMod(0.5) from the
			// default 1, this returns 4 * 1.5 = 6.
			return m_fDuration * m_fDurationMod;
		}
	}

}
