/*
 * Holds one buff: its type, end time and a value.
 */
using UnityEngine;


namespace Defines{
	public class Buff
	{
		public BUFF_TYPE type = BUFF_TYPE.Sheild;
		public float fEndTime = 0;
		public float fValue = 0;
	}
}
