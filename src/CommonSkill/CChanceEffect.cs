/*
 * Holds one chance-based effect as a serializable record: its type, a probability, a value and a
 * flag.
 */
using UnityEngine;

namespace CommonSkill
{
	[System.Serializable]
	public class CChanceEffect
	{
		public CHANCE_TYPE			type;

		public float                fChance;			//확률 (0.0 ~ 1.0)
		public float				fValue;
		public bool                 byPixie;
		
		public CChanceEffect()
		{
		}
	}

}
