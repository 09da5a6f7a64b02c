/*
 * Holds a skill's serializable settings. Init must supply the owner and the play manager before
 * UseSkill is called, because UseSkill starts its instant coroutine on that manager. UseSkill
 * picks a path from m_skillType. For every skill type, it then moves the next usable time forward
 * by m_fFireRate. ProcessInstant waits fHitDelta seconds before it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace CommonSkill
{
	[System.Serializable]
	public class CSkill
	{	
		public string					skillName = "name";
	
		public float 					m_fUsableTime;		//발동 가능한 시간.
		
		private MyPlayer                m_owner;            //스킬의 주인
		private PlayManager             manager;            //맵에 대한 정보
		
		public float 					fHitDelta;		//히트 되는 시간.
		public float 					m_fFireRate;		//발동 시간.
		public float					m_fBonusFireRate;
		private float					m_fRealRate;
		public float					m_fSkillRange;	//스킬 사거리
		public float					m_fEffectValue;	//지속 마법에서 쓸 증가수치.
		public float 					m_fLiveDuration;		//이펙트 지속 시간.
		public float					m_fHitRadius;	//히트 위치.
		public float					m_fHitEffectDuration;
		public int 						m_nDmg;			//실제 데미지.
		public int 						m_nDmgIncPerLv;			//레벨업 당 증가 데미지.
		
		public float					m_fCriticalRate;
		private float					m_fMissProb;		//미스 할 확률
	
		public List<CChanceEffect>		m_listChance = new List<CChanceEffect>();
		private List<CChanceEffect>		m_listPreProc = new List<CChanceEffect>();

		private List<CAura>				m_listOnHit = new List<CAura>();
		
		public float					m_fBulletSpeedMod;
		public GameObject				m_bullet;
		public GameObject				m_effect;
		public GameObject				m_activeEffect;
		public Defines.SoundObj			m_hitSound;
		public Defines.SoundObj			m_ActiveSound;

		public SKILL_AFFECT_TYPE		m_skillAffectType;	//무슨 스킬 영향권에 속하는 스킬인가. 블리드, 화상 ...
		public ATTACK_TYPE				m_attackType;
		public SKILL_TYPE				m_skillType;
		public SKILL_TYPE2				m_skillType2;
		public TARGET_TYPE				m_targetType;
		public PROJ_TYPE				m_projType;
		public PROJ_HIT_TYPE			m_projHitType;
		public PROJ_HIT_EFFECT			m_projHitEffect;

		public CAura					m_onHit;
		
		public CSkill ()
		{
		}
		
		/// <summary>
		/// Must run before UseSkill; if it has not, manager is null when an instant skill tries to
		/// start its coroutine.
		/// </summary>
		public void Init(MyPlayer owner, PlayManager mng)
		{
			manager = mng;
			m_owner = owner;
		}
		
		public void UseSkill(GameObject target)
		{
			switch(m_skillType)
			{
			case SKILL_TYPE.SKILL_INSTANT:
				// The coroutine runs on the manager because CSkill is a plain class and cannot
				// start coroutines itself.
				manager.StartCoroutine(ProcessInstant(target));
				break;
			case SKILL_TYPE.SKILL_PROJ:
				break;
			}
			
			{
				// The cooldown is counted from level load, and it is set for projectile skills
				// too. With m_fFireRate 2 and a use at 10 seconds, m_fUsableTime becomes 12.
				m_fUsableTime = Time.timeSinceLevelLoad + m_fFireRate;
			}
		}

		public IEnumerator ProcessInstant(GameObject target)
		{
			yield return new WaitForSeconds(fHitDelta);
		}
		
		public void ProcessProjHit (GameObject target)
		{


		}

	}

}
