/*
 * Shared definitions and global state: inspector-editable chapter and spawn settings, a
 * round-robin enemy pool, sound helpers, the saved PlayData and the static MyProfile that other
 * scripts read for the manager, the sound manager and profile data. MyProfile.Save and Load
 * persist g_data with BinaryFormatter to profile.dat under persistentDataPath, and Load writes a
 * fresh file when none exists. CState is a small state machine tied to an animation: SetState
 * plays the new state's clip, and Update, called each frame, returns to Standing or moves Dying on
 * to Dead once the clip ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Defines
{
    /// <summary>
    /// Marked Serializable so Unity shows and saves these fields in the inspector; the combo
    /// interval ranges start at 0.3–0.4 for monsters and 0.15–0.2 for throws.
    /// </summary>
    [System.Serializable]
    public class ChapterInfo
    {
        public int nID = 0;
        public float fMonComboItvMin = 0.3f;
        public float fMonComboItvMax = 0.4f;
        public float fThrowComboItvMin = 0.15f;
        public float fThrowComboItvMax = 0.2f;

        public float fLvUpDist;
        public float fLength;
        public int nArmorPart;
        public bool bNewMon;
        public MON_TYPE newMonType;
        public int nStartLv;

        public float fComboRatio;

        public float fMixedComboRate;

        public int nMonComboMin;
        public int nMonComboMax;
        public float fMonComboItv;
        public float fMonComboRate;

        public int nThrowComboMin;
        public int nThrowComboMax;
        public float fThrowComboItv;
        public float fThrowComboRate;

        public float fMonSpawnRatio;
        public float fMonSpawnMinDist;
        public float fMonSpawnMaxDist;

        public float fThrowSpawnRatio;

        public float fTItemSpawnMinDist;
        public float fTItemSpawnMaxDist;

        public float fItvBonusMin;
        public float fItvBonusMax;

        public List<ENEMY_POS> listEnemyPos;

        public SpawnInfo fastDagger;

        public List<SpawnInfo> listEnemy;
        public float fTotalEnemyRate;

        public List<SpawnInfo> listThrowItem;
        public float fTotalThrowRate;

        public List<SpawnInfo> listBonus;
        public float fTotalBonus;
    };

    [System.Serializable]
    public class SpawnInfo
    {
        public GameObject enemyPf;
        public MON_TYPE typeID;
        public int nStartLv;
        public float fSpawnRate;
    }

    [System.Serializable]
    public class EnemyPool
    {
        public GameObject prefab;
        public MON_TYPE type;
        /// <summary>
        /// Make must run before GetNext or GetCurrent, because it fills the list with nMaxCount
        /// instances of prefab.
        /// </summary>
        public int nMaxCount = 4;
        private List<Enemy> listObj = new List<Enemy>();
        int nCurIdx = 0;

        public void Make()
        {
            for (int i = 0; i < nMaxCount; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(prefab);
                // The stored element is null when the prefab has no Enemy component.
                listObj.Add(obj.GetComponent<Enemy>());
            }
        }
        public Enemy GetNext()
        {
            // The index advances before it is read, so the first GetNext after Make returns index
            // 1, and with 4 objects the order is 1, 2, 3, 0, 1…. If the list is empty, index 0 is
            // out of range and the call throws.
            nCurIdx++;

            if (nCurIdx >= listObj.Count)
            {
                nCurIdx = 0;
            }

            return listObj[nCurIdx];
        }
        public Enemy GetCurrent()
        {
            // This returns the object last handed out by GetNext, or index 0 before any GetNext.
            return listObj[nCurIdx];
        }
    };

	[System.Serializable]
	public class SoundObj
	{
        public AudioClip clip;
        public float fPitch = 1.0f;

        /// <summary>
        /// Only the most recently started source is remembered, so Stop affects that source alone.
        /// </summary>
        private AudioSource curSource;

		public void Play()
		{
		    if ( clip != null )
            {
                // Volume is read from BgmMgr.soundVolume at each play, so a change affects later
                // sounds only.
                curSource = NGUITools.PlaySound(clip, MyProfile.BgmMgr.soundVolume, fPitch);
            }
        }

        public void Play(bool bLoop)
        {
            if (clip != null)
            {
                curSource = NGUITools.PlaySound(clip, MyProfile.BgmMgr.soundVolume, fPitch);
                // A null source from NGUITools ends the call without setting loop.
                if (curSource == null)
                    return;
                curSource.loop = bLoop;
                curSource.Play();
            }
        }

        public void Stop()
        {
            if (curSource != null)
            {
                curSource.Stop();
            }
        }
	}

	public class BgmManager
	{
	    private AudioSource BgmPlayer;
		private GameObject	SoundObj;

        public float		bgmVolume = 0.5f;
        public float		soundVolume = 0.5f;
        /// <summary>
        /// -1 means no track has started yet; Play compares against this value so that asking for
        /// the current track does not restart it.
        /// </summary>
        public int          nPlayingID = -1;

        /// <summary>
        /// Play indexes this list by nID; a negative nID passes the Count check and makes the
        /// indexer throw.
        /// </summary>
        private List<AudioClip> bgmList = new List<AudioClip>();

	    public bool Init()
		{
			return false;
		}

        public void Play(int nID)
		{
            // Play requires the track to be loaded. Otherwise it only logs an error and leaves the
            // music unchanged.
            if (nID < bgmList.Count)
            {
                if (nPlayingID != nID )
			    {
                    BgmPlayer.clip = bgmList[nID];
                    BgmPlayer.volume = bgmVolume;
                    BgmPlayer.loop = true;
				    BgmPlayer.playOnAwake=false;
				    BgmPlayer.Play();
                    nPlayingID = nID;
                }
            }
            else
            {
                Debug.LogError("BGM Data not loaded!");
            }
		}

		public void ChangeBGMVolume(float fVolume)
		{
			bgmVolume = fVolume;

			// Without a player, the value is only stored; Play applies bgmVolume when it next
			// starts a track.
			if( BgmPlayer)  
			{
				BgmPlayer.volume = fVolume;
			}

		}

		public void ChangeSFXVolume(float fVolume)
		{
			// Only stored here; SoundObj reads it each time it plays.
			soundVolume = fVolume;
		}

		// 음악 정지
		public void Stop() 
		{
			if( BgmPlayer != null)
			{
				// nPlayingID is left unchanged, so a later Play with the same ID does nothing.
				BgmPlayer.Stop();
			}
		}
	}
    
    [System.Serializable]
    public class PlayData
    {
        public int nCritRate = 0; // 보너스 항목으로 사용할 크리티컬 핏 비율
        public int nExtraGoldRate = 0; // 보너스 항목으로 사용할 추가 골드 비율
        public int nDmgLv = 0;
        public int nHpLv = 0;
        public int nGoldLv = 0;
        public int nCriLv = 0;
        public int nHighScore;
        public int nGold;
        public int nBonusPoint;
        public int nLastChapter;
        public int nClearCount = 0;
        public float fRunSpeed = 12.0f;
        public float fSpeed = 5.0f;
        public float fMaxHp = 100.0f;
        public float fDecHp = 1.0f;
        public float fMaxStamina = 100.0f;
        public float fRegenStamina = 2.0f;
        public float fConsumeStamina = 20.0f;
        public float fAttackDmg = 100.0f;
        public float fProgress = 0.0f;
        public bool bTutorial = false;
        public List<MON_TYPE> listShowMon = new List<MON_TYPE>();

        public bool bTuto4;
        public bool bTuto5;
        public bool bTuto6;
        public bool bTuto7;
        public bool bTuto8;
        public bool bTuto9;
        public bool bTuto10;

        public bool bBonusCrit;
        public bool bBonusSB;
        public bool bBonusEvade;
        public bool bBonusDR;

        public bool bTuto11;

        /// <summary>
        /// Resets gold, upgrades, chapter and progress, and sets attack to 70 rather than the field
        /// default of 100. High score, bonus points, clear count, speeds, stamina, tutorial flags
        /// and listShowMon are left as they are.
        /// </summary>
        public void Init()
        {
            nGold = 0;
            fMaxHp = 100.0f;
            fAttackDmg = 70.0f;
            nCritRate = 0;
            nExtraGoldRate = 0;
            nDmgLv = 0;
            nHpLv = 0;
            nGoldLv = 0;
            nCriLv = 0;
            nLastChapter = 0;
            fProgress = 0.0f;
        }
    };

    public class StrGlobal 
    {
		///////////////////////
		// bone name
        public string strDie = "Die";
        public string strHit = "Hit";
        public string strSword = "Sword";
        public string strStand = "Stand";
        public string strMove = "Move";
        public string strAimHigh = "AimHigh";
        public string strAimMid = "AimMid";
        public string strAimLow = "AimLow";
        public string strAtkHigh = "AttackHigh";
        public string strAtkMid = "AttackMid";
        public string strAtkLow = "AttackLow";
		public string strMeleePower = "M_001";
		public string strMeleeNormal = "M_002";
        public string strMeleeDash = "M_003";
		public string strRangeNormal = "M_004";
		public string strHeadBone = "Face";
		public string strBodyBone	= "Body";
		public string strUnderBone	= "DownBody";
		public string strRLegBone	= "RightLeg";
		public string strLLegBone	= "LeftLeg";
		public string strRFootBone	= "RightFoot";
		public string strLFootBone	= "LeftFoot";

        // NoSkin
        public string strHead = "Face_001";
        public string strBody = "Body_001";
        public string strUnder = "DownBody_001";
        public string strRLeg = "RLeg_001";
        public string strLLeg = "LLeg_001";
        public string strRFoot = "RFoot_001";
        public string strLFoot = "LFoot_001";

        public string strArmorHead = "Face_002";
        public string strArmorBody = "Body_002";
        public string strArmorUnder = "DownBody_002";
        public string strArmorRLeg = "RLeg_002";
        public string strArmorLLeg = "LLeg_002";
        public string strArmorRFoot = "RFoot_002";
        public string strArmorLFoot = "LFoot_002";
    }

    public static class MyProfile
    {
        /// <summary>
        /// Read directly, with no null check, by BodyPart, BonusObj and Bullet, so it must be set
        /// before those objects receive hits or updates.
        /// </summary>
        public static PlayManager g_manager;
		public static SoundManager gSoundManager;

        public static StrGlobal gStrGlobal = new StrGlobal();

        public static PlayData g_data = new PlayData();
        public static bool bLite = true;
        public static bool bNaver = false;

		public static float	fSpeed				= 0.0f;
		public static int 	nPlayChapter		= 0;   // 챕터 모드?로 플레이시 선택한 챕터의 인덱스 번호.

        /// <summary>
        /// These vectors are not normalized (lengths about 1.32 and 1.22), so their length scales
        /// the random force in BonusObj's Pop and PopRight.
        /// </summary>
        public static Vector3 vPop = (Vector3.right * 0.55f) + (Vector3.up * 1.2f);
        public static Vector3 vPopRight = (Vector3.right * 0.7f) + (Vector3.up * 1.0f);

		public static bool bGPGSReady			= false;
		public static bool bEndless				= false; // 무한 모드 인지?
		public static int 	nScore				= 0; // 무한모드에서 현재 획득한 점수
		public static int 	nEnemyLv			= 1;  // 무한 모드에서 게임이 어려워 질수록 배수가 적용되는 값.. 포탈 사용시 증가됨.
		
		public static BgmManager BgmMgr			= new BgmManager();
		
		public static string[] mDatas	= null;
		public static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();

        /// <summary>
        /// Rounds to iDigits decimals (a whole number by default), half away from zero. For example
        /// 1.235 with 2 digits becomes 1.24 and -1.235 becomes -1.24.
        /// </summary>
        public static float ToHalfAdjust(float dValue, int iDigits = 0)
        {
            // A negative iDigits rounds to tens and above: with -1, 1234 becomes 123.4 + 0.5,
            // floored to 123, giving 1230.
            double f = Math.Pow(10, iDigits);

            if (dValue > 0.0)
                return (float)(Math.Floor(dValue * f + 0.5) / f);
            else
                return (float)(Math.Ceiling(dValue * f - 0.5) / f);
        }
        /// <summary>
        /// Double version with the same rounding to iDigits decimals.
        /// </summary>
        public static double ToHalfAdjust(double dValue, int iDigits)
        {
            double dCoef = System.Math.Pow(10, iDigits);

            return dValue > 0 ?
                        System.Math.Floor((dValue * dCoef) + 0.5) / dCoef :
                        System.Math.Ceiling((dValue * dCoef) - 0.5) / dCoef;
        }

        /// <summary>
        /// Base level 1–5 comes from nHp in bands of 100, plus 1–5 from nHpInc in bands of two, so
        /// the result lies between 2 and 10. For example, nHp 250 and nHpInc 4 give 3 + 2 = 5, and
        /// nHpInc 9 lands in the +4 band.
        /// </summary>
        public static int GetXpLevel(int nHp, int nHpInc)
        {
            int nLevel = 0;

            // 기본 레벨
            if (nHp <= 100)
            {
                nLevel = 1;
            }
            else if (nHp > 100 && nHp <= 200)
            {
                nLevel = 2;
            }
            else if (nHp > 200 && nHp <= 300)
            {
                nLevel = 3;
            }
            else if (nHp > 300 && nHp <= 400)
            {
                nLevel = 4;
            }
            else if (nHp > 400)
            {
                nLevel = 5;
            }

            // 성장 레벨

            if (nHpInc <= 3)
            {
                nLevel++;
            }
            else if (nHpInc > 3 && nHpInc <= 5)
            {
                nLevel += 2;
            }
            else if (nHpInc > 5 && nHpInc <= 7)
            {
                nLevel += 3;
            }
            else if (nHpInc > 7 && nHpInc <= 9)
            {
                nLevel += 4;
            }
            else if (nHpInc >= 9)
            {
                nLevel += 5;
            }

            return nLevel;
        }

        static public void Init()
	    {
            // Tells Mono's serializer to use reflection instead of generating code at run time,
            // which BinaryFormatter relies on in Save and Load.
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        static public void Save()
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // File.Create overwrites any existing profile with the whole current g_data.
            System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/profile.dat");
            bf.Serialize(file, g_data);
            file.Close();
        }

        static public void Load()
        {
            if (System.IO.File.Exists(Application.persistentDataPath + "/profile.dat"))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf 
                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
               
                System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/profile.dat", System.IO.FileMode.Open);

                // g_data is replaced by a new object, so any reference to the old PlayData held
                // elsewhere no longer matches the profile.
                g_data = (PlayData)bf.Deserialize(file);
                file.Close();
            }
            else
            {
                // With no save file, the in-memory defaults are kept, bonus points start at 0 for
                // bLite and 1 otherwise, and Save writes the file so the next Load takes the first
                // branch.
                if (g_data.listShowMon == null)
                    g_data.listShowMon = new List<MON_TYPE>();

                if (bLite)
                    g_data.nBonusPoint = 0;
                else
                    g_data.nBonusPoint = 1;

                Save();
            }
        }
    }

    public class CState
    {
        private STATE m_state;
        public STATE m_lastState;
        private SmoothMoves.BoneAnimation m_anim;

        /// <summary>
        /// Guards the frame right after SetState, when the new clip may not yet report as playing.
        /// </summary>
        private bool m_bFirstFrame = true;

        public CState() { }

        public void Init(SmoothMoves.BoneAnimation anim)
        {
            m_anim = anim;
        }

        public bool SetState(STATE newState)
        {
            // SetState always restarts the clip and returns true, even when the new state equals
            // the current one.
            m_lastState = m_state;
            m_state = newState;

            m_bFirstFrame = true;

            switch (m_state)
            {
                case STATE.Standing:
                    m_anim.Play("Stand");
                    break;
                case STATE.Attaking:
                    m_anim.Play("Attack");
                    break;
                case STATE.SAttaking:
                    m_anim.Play("S_attack");
                    break;
                case STATE.Winning:
                    break;
                case STATE.Losing:
                    break;
                case STATE.Moving:
                    m_anim.Play("Stand");
                    break;
                case STATE.Hitting:
                    m_anim.Play("Stand");
                    break;
                case STATE.Dying:
                    m_anim.Play("Die");
                    break;
                case STATE.Dead:
                    break;
            }

            return true;
        }

        public STATE GetState()
        {
            return m_state;
        }

        /// <summary>
        /// IsEnd returns true only on the second call that finds the clip stopped since the last
        /// SetState. When a clip ends, the next call returns false and clears the flag, and the
        /// call after it returns true.
        /// </summary>
        private bool IsEnd(string name)
        {
            if (m_anim.IsPlaying(name) == false)
            {
                if (m_bFirstFrame)
                {
                    m_bFirstFrame = false;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        public void Update()
        {
            switch (m_state)
            {
                case STATE.Standing:
                    break;

                case STATE.Attaking:
                    if (IsEnd("Attack"))
                    {
                        SetState(STATE.Standing);
                    }
                    break;

                case STATE.SAttaking:
                    if (IsEnd("S_attack"))
                    {
                        SetState(STATE.Standing);
                    }
                    break;

                case STATE.Winning:
                    break;

                case STATE.Losing:
                    break;

                case STATE.Moving:
                    break;

                case STATE.Hitting:
                    if (IsEnd("Hit"))
                    {
                        SetState(STATE.Standing);
                    }
                    break;

                case STATE.Dying:
                    if (IsEnd("Die"))
                    {
                        // Only Attaking, SAttaking, Hitting and Dying leave on their own; every
                        // other state holds until SetState is called from outside.
                        SetState(STATE.Dead);
                    }
                    break;

                case STATE.Dead:
                    break;
            }
        }
    }
}
