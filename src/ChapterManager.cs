/*
 * Runs a run split into chapters. Each frame, Update turns the player's x offset into distance,
 * raises the monster level at set steps, and starts fever time once the chapter's length is
 * passed. Fever spawns strings of items until fFeverOverDist and then moves to the next chapter.
 * Outside fever, ProcessEnemy spawns the pending pick once distX passes fNextEnemyGenDist, then
 * calls SetNextEnemy to choose the next one by weighted random draws over the chapter's spawn
 * rates, sometimes starting a combo. Awake must call ChangeCurChapter before any pick, because
 * that call sets curChapter and sums the rate totals the draws use.
 */
using UnityEngine;
using System;
using Defines;
using System.Collections.Generic;

public class ChapterManager : MonoBehaviour {


	public UILabel textChNum;

	/// <summary>
	/// Editor only: when false, Awake marks the tutorial as already seen, so it does not play.
	/// </summary>
	public bool bTutorialShow = false;
	/// <summary>
	/// Editor only: the chapter index Awake starts from instead of MyProfile.nPlayChapter.
	/// </summary>
	public int nTestChapter = 0;

	public GameObject GItemPf;

	/// <summary>
	/// Length range of one string of fever items. The integer Random.Range excludes the max, so a
	/// string has nStraitCountMin to nStraitCountMax-1 items.
	/// </summary>
	public int nStraitCountMin;
	public int nStraitCountMax;
	/// <summary>
	/// Seconds between strings of fever items; fStraitItv is the gap between items within a string.
	/// </summary>
	public float fItvBtwStrait;
	public float fStraitItv;	

	/// <summary>
	/// Distance a fever section lasts after the chapter length is reached. It is counted once per
	/// chapter in the run totals.
	/// </summary>
	public float fFeverDist;

	[HideInInspector]
	public bool bFeverTime = false;

	[HideInInspector]
	public float fTotalDist = 0;	
	/// <summary>
	/// Distance of all chapters, fever sections included, that come before the chapter the run
	/// started in; it is added to distX for display.
	/// </summary>
	float fDoneDist = 0;

	#region Sky
	public tk2dSprite skySprite;
	public Color bonusSky;
	public Color endSky;

	/// <summary>
	/// Zero means no sky fade is running; Update fades only while this is above 0.001.
	/// </summary>
	float fChangeSkyDuration = 0;
	float fColorProgress = 0;
	Color originSky = Color.white;
	Color targetSky = Color.white;

	void ChangeSkyColor(bool bBonus, float fDuration)
	{
		fChangeSkyDuration = fDuration;
		fColorProgress = 0;

		if(bBonus)
		{
			originSky = skySprite.color;
			targetSky = bonusSky;
		}
		else
		{
			originSky = skySprite.color;
			// The sky darkens step by step toward endSky. For example, chapter index 3 of 12 gives
			// a colour 25% of the way from white.
			targetSky = Color.Lerp(Color.white, endSky, (float)nCurChapter / listChapter.Count);
		}
	}
	#endregion

	public TargetManager targetManager;

	/// <summary>
	/// The distX at which the current fever section ends.
	/// </summary>
	float fFeverOverDist = 0.0f;
	int nStraitCount = 0;
	int nCurStraitCount = 0;

	float nextGISpawnTime = 0.0f;

	#region COMBO
	public enum COMBO_KIND { SameHeight, UpToDown, DownToUp, RandomSide };

	/// <summary>
	/// Height pattern of the current dagger combo. SetNextEnemy sets it, and the Dagger case in
	/// ProcessEnemy reads and steps it.
	/// </summary>
	ChapterManager.COMBO_KIND comboKind;

	/// <summary>
	/// Height step between combo daggers. SetNextEnemy redraws it between 0.15 and 0.3 at each
	/// combo start, replacing the inspector value.
	/// </summary>
	public float fComboItvY=0.15f;
	/// <summary>
	/// Range of heights added to fGroundY for thrown daggers.
	/// </summary>
	public float fMinHeightY = -0.6f;
	public float fMaxHeightY = 1.7f;

	public float fMinFlyY = 12.7f;
	public float fMaxFlyY = 14.3f;

	float fLastComboY = 0;
	/// <summary>
	/// Offset above ground for the next dagger in a combo, stepped after each one.
	/// </summary>
	float fComboY = 0;
	#endregion

	#region Spawn
	public Transform transSpawnEnemy;
	public Transform transSpawnThrow;

	public List<ChapterInfo> listChapter;	
	public List<EnemyPool> listEnemy;

	[HideInInspector]
	public int nCurChapter = 0;
	
	/// <summary>
	/// One-shot height offset from SetNextThrow, used and cleared by the next throw that reaches
	/// the default case.
	/// </summary>
	bool bFixY = false;
	float fFixY = 0;

	/// <summary>
	/// No enemies, throws or bonuses spawn until distX passes this.
	/// </summary>
	float fCoolDist = 0;

	float fNextBonusTime = 0;

	/// <summary>
	/// Picks left in the current combo, for monster, throw and mixed combos alike. Zero lets the
	/// next pick start a new combo.
	/// </summary>
	int nLeftMonComboCount = 0;
	int nLeftThrowComboCount = 0;

	float fTotalComboRate = 0;

	PlayManager playManager;
	#endregion 

	#region SpawnEnemy
	/// <summary>
	/// The distX at which ProcessEnemy spawns the pending pick.
	/// </summary>
	float fNextEnemyGenDist = 0;

	Enemy nextEnemy;
	float fNextTItemGenDist = 0;
	GameObject nextTItemPf;

	ChapterInfo curChapter;
	
	COMBO_TYPE comboType = COMBO_TYPE.None;
	/// <summary>
	/// Which pending pick ProcessEnemy spawns: nextEnemy for Enemy, nextTItemPf for Throw.
	/// </summary>
	COMBO_TYPE nextType = COMBO_TYPE.None;

	Vector3 vTempPos = Vector3.zero;
	#endregion

	#region DistMove
	float startX = 0;
	float fCurX = 0;
	[HideInInspector]
	public float distX = 0;
	/// <summary>
	/// The distX at which the next level-up happens.
	/// </summary>
	float nextLevelX;	
	float fGroundY;

	/// <summary>
	/// Level-ups gained in the current chapter. It is added to MyProfile.nEnemyLv to give spawn
	/// levels, and ChangeCurChapter resets it.
	/// </summary>
	int nDeltaLv = 0;

	private Vector2 vSpawnGItem = Vector2.zero;

	int nMonLv = 0;
	int nThrowLv = 0;
	#endregion
 
	int nPowerComboCount = 0;

	#region Tutorial
	bool bTutorialMode = false;
	bool bTutorial0 = false;
	bool bTutorial1 = false;
	bool bTutorial2 = false;
	bool bTutorial3 = false;
	bool bTutorial4 = false;
	bool bTutorial5 = false;
	#endregion

	void Awake()
	{
		// Pools are built first, because ChangeCurChapter below already draws an enemy from them.
		foreach (EnemyPool pool in listEnemy) {
			pool.Make();
			
		}

		fChangeSkyDuration = 0;
		fNextEnemyGenDist = 0;
		fNextTItemGenDist = 0;

		playManager = gameObject.GetComponent<PlayManager>();
		startX = playManager.m_player.transform.position.x;		

		#region Chapter
		if(Application.isEditor)
		{
			nCurChapter = nTestChapter;

			if(!bTutorialShow)
				MyProfile.g_data.bTutorial = true;

			if(Application.systemLanguage == SystemLanguage.Korean)
				Localization.language = "Korean";
			else
				Localization.language = "English";
		}
		else
			nCurChapter = MyProfile.nPlayChapter;
		#endregion

		fTotalDist = 0;

		foreach(ChapterInfo chinfo in listChapter)
			fTotalDist += chinfo.fLength;

		// Example: three chapters of length 100 with fFeverDist 20 give 3*100 + 3*20 = 360.
		fTotalDist += listChapter.Count * fFeverDist;

		playManager.textTotalDist.text = fTotalDist.ToString();

		// This must run before fNextBonusTime is set, because that line reads curChapter.
		ChangeCurChapter(nCurChapter);

		if(nCurChapter != 0)
		{
			int nChapterIndex = 0;
			for(; nChapterIndex!=nCurChapter; nChapterIndex++)
			{
				fDoneDist	+= listChapter[nChapterIndex].fLength;
			}

			// Starting in chapter index 2 with lengths 100 and fever 20 gives 100 + 100 + 2*20 =
			// 240.
			fDoneDist += nChapterIndex * fFeverDist;
    	}
		else
		{
			fDoneDist = 0;
		}

		fNextBonusTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(curChapter.fItvBonusMin,curChapter.fItvBonusMax);
	}

	void Start()
	{
		// Start runs after every Awake, so the player's ground height can be read here.
		fGroundY = MyProfile.g_manager.player.transform.position.y;
	}

	void Update () 
	{
		// Past the last chapter (the win) nothing more comes: no bonus time or notice over CLEAR.
		if(playManager.bEnd || playManager.bTutorial || nCurChapter >= listChapter.Count)
			return;

		#region ChangeColor
		// fColorProgress grows by deltaTime/duration. A 2-second fade at 60 fps takes about 120
		// frames, and the fade stops once progress reaches 1.
		if(fChangeSkyDuration > 0.001f)
		{
			fColorProgress += Time.deltaTime / fChangeSkyDuration;
			skySprite.color = Color.Lerp(originSky, targetSky, fColorProgress);

			if(fColorProgress >= 1)
				fChangeSkyDuration = 0;
		}
		#endregion

		ProcessDist();

		// Enemies and bonuses wait for the cool distance. Fever replaces them with item strings.
		if(bFeverTime == false && fCoolDist < distX)
		{			
			ProcessEnemy();
			SpawnBonus();
		}
		else if(bFeverTime == true)
		{
			SpawnGItem();
		}
	}

	void ProcessDist()
	{
		// Example: a move of 37.8 units truncates to 37 and scales to 3.7 before ToHalfAdjust.
		distX = (int)((MyProfile.g_manager.m_player.transform.position.x - startX));
		distX *= 0.1f;
		distX = MyProfile.ToHalfAdjust(distX, 1);
		fCurX = fDoneDist + distX;
		
		playManager.ShowDist(fCurX.ToString());

		// This is an else-if chain, so on a frame where both are due, the level-up wins and fever
		// starts on a later frame. In endless mode the level stays the same, but the threshold
		// still moves on.
		if(distX > nextLevelX && bFeverTime == false)
		{
			if(!MyProfile.bEndless)
			{
				nDeltaLv++;
				nMonLv++;
				playManager.ShowNotice(Localization.Get("LVUPTEXT"));
			}

			nextLevelX += curChapter.fLvUpDist;
		}
		else if(distX > curChapter.fLength && bFeverTime == false)
		{
			StartFeverTime();
		}

		// Tutorials 2 and 3 share one condition in the else-if chain, so in chapter 1 tutorial 2
		// fires on one frame and tutorial 3 on the next. Tutorial 3 then marks the tutorial as
		// done, which closes this block.
		if(MyProfile.g_data.bTutorial == false)
		{
			if(distX > 0.5f && !bTutorial0 && nCurChapter == 0)
			{
				playManager.StartTutorial(0);
				bTutorial0 = true;
			}

			if(distX > 1.5f && !bTutorial1 && nCurChapter == 0)
			{
				playManager.StartTutorial(1);
				bTutorial1 = true;
			}
			else if(distX > fCoolDist && !bTutorial2 && nCurChapter == 1)
			{
				playManager.StartTutorial(2);
				bTutorial2 = true;	
			}
			else if(distX > fCoolDist && !bTutorial3 && nCurChapter == 1)
			{
				playManager.StartTutorial(3);
				bTutorial3 = true;	
				MyProfile.g_data.bTutorial = true;		
			}

		}

	}

	void SetCoolDist(float fDist)
	{
		// Setting both fields holds back the next pick until distX has gone fDist further.
		fCoolDist = distX + fDist;
		fNextEnemyGenDist = fCoolDist;
	}
	
	void SpawnBonus(){

		if(curChapter.listBonus.Count == 0)
			return;

		if(fNextBonusTime < Time.timeSinceLevelLoad)
		{
			GameObject pf = null;
			float fOffset = 0;
			// Weighted draw: the value walks running totals of the spawn rates. With rates 2, 3
			// and 5 and a draw of 4.2, the second entry (2 to 5) is chosen. Both ends are
			// inclusive, so a draw exactly on a boundary picks the earlier entry.
			float fRandom = UnityEngine.Random.Range(0, curChapter.fTotalBonus);

			foreach(SpawnInfo info in curChapter.listBonus)
			{				
				if(fOffset <= fRandom && fOffset + info.fSpawnRate >= fRandom)
				{
					pf = info.enemyPf;
					break;
				}
				fOffset += info.fSpawnRate;
			}

			GameObject bonus = (GameObject)GameObject.Instantiate(pf, playManager.transSpawnBonus.position, playManager.transSpawnBonus.rotation);
			playManager.listBonus.Add(bonus.GetComponent<BonusObj>());

			fNextBonusTime = Time.timeSinceLevelLoad + UnityEngine.Random.Range(curChapter.fItvBonusMin,curChapter.fItvBonusMax);

			
			// The bonus tutorial is shown only for the first bonus ever, half a second after it
			// appears.
			if(!MyProfile.g_data.bTuto7)
			{
				Invoke("StartTuto7", 0.5f);
				MyProfile.g_data.bTuto7 = true;
			}
		}
	}

	void StartTuto7()
	{
		MyProfile.g_manager.StartTutorial(7);
	}

	void SpawnGItem()
	{
		// Strings of items spawn at random heights between 10.2 and 12.5 until the fever distance
		// runs out.
		if(fFeverOverDist > distX)
		{
			if(nextGISpawnTime < Time.timeSinceLevelLoad)
			{
				// This holds once distX is 0.7 past the fever start. For example, fever starting
				// at 50 with fFeverDist 5 gives fFeverOverDist 55, and the tutorial fires after
				// 50.7.
				if(!MyProfile.g_data.bTuto6 && fFeverOverDist < distX + (fFeverDist-0.7f))
				{
					MyProfile.g_manager.StartTutorial(6);
					MyProfile.g_data.bTuto6 = true;
				}

				vSpawnGItem.x = transSpawnEnemy.position.x;
				vSpawnGItem.y = UnityEngine.Random.Range(10.2f, 12.5f);

				Instantiate(GItemPf,  vSpawnGItem, transSpawnEnemy.rotation);	

				nCurStraitCount++;

				// After a full string, a new length is drawn and the longer gap between strings
				// applies.
				if(nCurStraitCount == nStraitCount)
				{
					nCurStraitCount = 0;
					nStraitCount = UnityEngine.Random.Range(nStraitCountMin, nStraitCountMax);
					nextGISpawnTime = Time.timeSinceLevelLoad + fItvBtwStrait;
				}
				else
				{
					nextGISpawnTime = Time.timeSinceLevelLoad + fStraitItv;
				}

			}
		}
		else
		{
			// Fever ends: a 2.0 gap follows before enemies return, then the chapter advances,
			// which may trigger the win.
			bFeverTime = false;
			SetCoolDist(2.0f);
			AddCurChapter();
		}
	}

	public void StartFeverTime()
	{	
		bFeverTime = true;
		ChangeSkyColor(true, 2.0f);

		playManager.ShowNotice(Localization.Get("BONUSTIME"));
		fFeverOverDist = distX + fFeverDist;

		nCurStraitCount = 0;
		nStraitCount = UnityEngine.Random.Range(nStraitCountMin, nStraitCountMax);

		// Setting the time to now spawns the first item on the next frame.
		nextGISpawnTime = Time.timeSinceLevelLoad;
	}


	public void ProcessEnemy()
	{
		// Spawns whatever SetNextEnemy picked last, then picks the next one at once, so there is
		// always exactly one pending pick.
		if(fNextEnemyGenDist < distX)
		{	
			if(nextType == COMBO_TYPE.Throw)
			{
				GameObject enemy = (GameObject)Instantiate(nextTItemPf, transSpawnThrow.position, transSpawnThrow.rotation);
			
				Bullet tempBullet = enemy.GetComponent<Bullet>();

				if(tempBullet)
				{	
					tempBullet.nLv = nThrowLv;
					
					float height = 0;

					switch(tempBullet.m_BType)
					{
						case BULLET_TYPE.SpeedDagger:
						{
							playManager.player.OnCaution();						
							height = fGroundY;
							height +=  UnityEngine.Random.Range(fMinHeightY, fMaxHeightY);
							tempBullet.ChangeY(height);
							tempBullet.Shoot(Vector3.left);
						}
						break;

						case BULLET_TYPE.Dagger:
						{							
							height = fGroundY;
							
							// Inside a combo, the dagger uses the combo height and then moves it
							// by the combo's pattern, so the daggers form a level, falling, rising
							// or random line.
							if(nLeftMonComboCount > 0)
							{
								height += fComboY;
								tempBullet.ChangeY(height);
							
								switch(comboKind)
								{
									case COMBO_KIND.RandomSide:
										fComboY = UnityEngine.Random.Range(fMinHeightY, fMaxHeightY);
										break;
									case COMBO_KIND.UpToDown:
										fComboY -= fComboItvY;
										break;
									case COMBO_KIND.DownToUp:
										fComboY += fComboItvY;
										break;
									case COMBO_KIND.SameHeight:
										break;
								}
							}
							else
							{
								height +=  UnityEngine.Random.Range(fMinHeightY, fMaxHeightY);
								tempBullet.ChangeY(height);
							}
							tempBullet.Shoot(Vector3.left);
					
						}
						break;
						
						// Traps start at the enemy spawn point, and a longer combo is cut down to
						// one more pick.
						case BULLET_TYPE.Trap:
							enemy.transform.position = transSpawnEnemy.position;
							if(nLeftMonComboCount >= 2)
								nLeftMonComboCount = 1;
							break;

						// Shoot runs first, then the height is set from the bullet's own height at
						// its hit time. The one-shot fixed offset is used if present; otherwise a
						// random offset of ±0.9 is added.
						default:
							tempBullet.Shoot(Vector3.left);	
							
							height = fGroundY;
							height += tempBullet.GetHeight(tempBullet.GetHitTime());


							if(bFixY)
							{
								height += fFixY;		
								bFixY = false;
							}
							else
							{
								height +=  UnityEngine.Random.Range(-0.9f,0.9f);
							}

							tempBullet.ChangeY(height);
							break;
					}
					
				}
			}
			else
			{
				vTempPos = transSpawnEnemy.position;

				// The first sighting of a monster type books its tutorial for when it arrives.
				// Example: gap 20 minus 11.2 leaves 8.8; combined speed 6 + 2 = 8 gives 1.1 s.
				// RangeNormal is marked as seen without a booking.
				if(!MyProfile.g_data.listShowMon.Contains(nextEnemy.monType))
				{
					float fSpeed = playManager.player.fSpeed + nextEnemy.fSpeed;
					float fMove = Mathf.Abs(transSpawnEnemy.position.x - playManager.m_player.transform.position.x) - 11.2f;
					
					if(nextEnemy.monType != MON_TYPE.RangeNormal)
						playManager.BookTutorial(Time.timeSinceLevelLoad + (fMove / fSpeed), ENEMY_TYPE.MONSTER, (int)nextEnemy.monType);

					MyProfile.g_data.listShowMon.Add(nextEnemy.monType);
				}

				// Flying types take a height from the chapter's list of allowed positions.
				if(nextEnemy.monType == MON_TYPE.RangeFly || nextEnemy.monType == MON_TYPE.MeleeFly)
				{
					int nRand = UnityEngine.Random.Range(0, curChapter.listEnemyPos.Count);

					switch(curChapter.listEnemyPos[nRand])
					{
						case ENEMY_POS.Top:
							vTempPos.y = 11.1f;
							break;

						case ENEMY_POS.Mid:
							vTempPos.y = 10.0f;
							break;

						case ENEMY_POS.Bot:
							vTempPos.y = 9.2f;
							break;
						
						default:
							vTempPos.y = 10.0f;
							break;
					}
				}
				else if(nextEnemy.monType == MON_TYPE.MeleeDash)
				{
					nextEnemy.nArmorPart = curChapter.nArmorPart;
					playManager.player.OnCaution();
				}
				else
				{
					nextEnemy.nArmorPart = curChapter.nArmorPart;

					// Shield types get at most one armor part, whatever the chapter gives.
					if(nextEnemy.monType == MON_TYPE.ShieldFix || nextEnemy.monType == MON_TYPE.ShieldMove)
					{
						if(nextEnemy.nArmorPart > 1)
							nextEnemy.nArmorPart = 1;
					}
				}

				nextEnemy.Init(vTempPos, nMonLv);
			}

			SetNextEnemy();
		}

	}
	
	public void AddCurChapter()
	{
		nCurChapter++;

		// The best chapter reached is stored only outside endless mode.
		if(nCurChapter > MyProfile.g_data.nLastChapter && !MyProfile.bEndless)
			MyProfile.g_data.nLastChapter = nCurChapter;

		ChangeCurChapter(nCurChapter);
	}

	public void ChangeCurChapter(int nId)
	{	
		// Going past the last chapter is the win: remaining enemies die, and Update's chapter
		// guard stops all further spawning.
		if(nId >= listChapter.Count)
		{
			ClearEnemy();
			playManager.OnWin();
			return;
		}

		curChapter = listChapter[nId];

		ChangeSkyColor(false, 2.0f);

		fTotalComboRate = curChapter.fMixedComboRate + curChapter.fMonComboRate + curChapter.fThrowComboRate;

		curChapter.fTotalThrowRate = 0;
		curChapter.fTotalEnemyRate = 0;
		// distX is not reset between chapters, so the length is extended by the current distance.
		// This lets ProcessDist compare distX against it directly.
		curChapter.fLength += distX;

		// Chapters with armor parts turn on the target option.
		if(curChapter.nArmorPart > 0)
			targetManager.bTargetOption = true;
		else
			targetManager.bTargetOption = false;

		if(MyProfile.bEndless)
			MyProfile.nEnemyLv = 1;
		else
			MyProfile.nEnemyLv = curChapter.nStartLv;	
		
		foreach(SpawnInfo info in curChapter.listThrowItem)
		{
			curChapter.fTotalThrowRate += info.fSpawnRate;
		}	
		
		foreach(SpawnInfo info in curChapter.listEnemy)
		{
			curChapter.fTotalEnemyRate += info.fSpawnRate;
		}

		foreach(SpawnInfo info in curChapter.listBonus)
		{
			curChapter.fTotalBonus += info.fSpawnRate;
		}

		// The first level-up of the chapter comes fLvUpDist after its start.
		nextLevelX = distX + curChapter.fLvUpDist;

		nDeltaLv = 0;


		SetNextEnemy();

		textChNum.text = curChapter.nID.ToString();

		if(!MyProfile.bEndless)
			playManager.ShowNotice(Localization.Get("CHAPTER") + curChapter.nID.ToString());

		// Reaching chapter index 6 or 12 unlocks an achievement once. The PlayerPrefs key blocks
		// repeats, and the report runs a second later.
		switch(nId)
		{
			case 6:
				if(!PlayerPrefs.HasKey("A2"))
				{
					PlayerPrefs.SetInt("A2", 1);
					Invoke("UnlockA2", 1);
				}
				break;

			case 12:
				if(!PlayerPrefs.HasKey("A3"))
				{
					PlayerPrefs.SetInt("A3", 1);
					Invoke("UnlockA3", 1);
				}
				break;
		}
	}

	public void SetNextEnemy()
	{
		// A chapter's new monster is shown once, ahead of any random pick, as soon as distX passes
		// 1.0. The flag is then cleared on the chapter data.
		if(curChapter.bNewMon && !bTutorialMode)
		{
			fNextEnemyGenDist = 1.0f;
			GetNextEnemy(curChapter.newMonType);
			
			curChapter.bNewMon = false;

			return;
		}

		float fRate = 0;

		// A new combo or single pick is chosen only when no combo picks are left. Otherwise the
		// combo continues at its fixed interval.
		if(nLeftMonComboCount == 0)
		{
			fRate = UnityEngine.Random.Range(0f, 1f);
				
			if(curChapter.fComboRatio > fRate)
			{
				fRate = UnityEngine.Random.Range(0, fTotalComboRate);
				fComboItvY = UnityEngine.Random.Range(0.15f, 0.3f);
				nPowerComboCount = 0;

				// The combo draw splits fTotalComboRate into monster, throw and mixed bands. If
				// the chosen kind's list is empty, it falls through to a later band.
				if(curChapter.fMonComboRate >= fRate && curChapter.listEnemy.Count > 0)
				{
					comboType = COMBO_TYPE.Enemy;
					fNextEnemyGenDist = distX + UnityEngine.Random.Range(curChapter.fMonSpawnMinDist, curChapter.fMonSpawnMaxDist);
					curChapter.fMonComboItv = UnityEngine.Random.Range(curChapter.fMonComboItvMin, curChapter.fMonComboItvMax);
					nLeftMonComboCount = UnityEngine.Random.Range(curChapter.nMonComboMin, curChapter.nMonComboMax);
					
				}
				else if(curChapter.fMonComboRate < fRate && (curChapter.fThrowComboRate + curChapter.fMonComboRate) >= fRate && curChapter.listThrowItem.Count > 0)
				{
					comboType = COMBO_TYPE.Throw;
					curChapter.fThrowComboItv = UnityEngine.Random.Range(curChapter.fThrowComboItvMin, curChapter.fThrowComboItvMax);
					fNextEnemyGenDist = distX + UnityEngine.Random.Range(curChapter.fTItemSpawnMinDist, curChapter.fTItemSpawnMaxDist);
				   	nLeftMonComboCount = UnityEngine.Random.Range(curChapter.nThrowComboMin, curChapter.nThrowComboMax);

					// Integer Random.Range excludes the upper bound, so this draws 0 to 2:
					// SameHeight, UpToDown or DownToUp.
					comboKind = (COMBO_KIND)(UnityEngine.Random.Range(0, 3));

					switch(comboKind)
					{
						case COMBO_KIND.RandomSide:
							break;
						case COMBO_KIND.UpToDown:
						{
							float fComboSpan = fComboItvY * nLeftMonComboCount;
							// The start height leaves room for the combo to step down fComboSpan
							// in total. With the range -0.6 to 1.7, 5 steps of 0.2 start between
							// 0.7 and 1.7.
							fComboY = UnityEngine.Random.Range(fMaxHeightY - (fMaxHeightY-fMinHeightY-fComboSpan), fMaxHeightY);
						}
							break;
						case COMBO_KIND.DownToUp:
						{
							float fComboSpan = fComboItvY * nLeftMonComboCount;
							// The mirror case: the start leaves room for fComboSpan of upward
							// steps. With the same numbers it starts between -0.6 and 0.4.
							fComboY = UnityEngine.Random.Range(fMinHeightY , fMinHeightY + (fMaxHeightY-fMinHeightY-fComboSpan));
						}
							break;
						case COMBO_KIND.SameHeight:
							fComboY = UnityEngine.Random.Range(fMinHeightY, fMaxHeightY);
							break;
					}
				}
				else
				{
					comboType = COMBO_TYPE.Mixed;
					fNextEnemyGenDist = distX + UnityEngine.Random.Range(curChapter.fMonSpawnMinDist, curChapter.fMonSpawnMaxDist);
					nLeftMonComboCount = UnityEngine.Random.Range(curChapter.nMonComboMin, curChapter.nMonComboMax);
				}
			}
			else
			{
				// Without a combo, a single pick is an enemy or a throw in proportion to the two
				// spawn ratios.
				fRate = UnityEngine.Random.Range(0, (curChapter.fMonSpawnRatio + curChapter.fThrowSpawnRatio));

				if(fRate < curChapter.fMonSpawnRatio) //Enemy
				{
					fNextEnemyGenDist = distX + UnityEngine.Random.Range(curChapter.fMonSpawnMinDist, curChapter.fMonSpawnMaxDist);
					comboType = COMBO_TYPE.Enemy;
				}
				else //Item
				{
					fNextEnemyGenDist = distX + UnityEngine.Random.Range(curChapter.fTItemSpawnMinDist, curChapter.fTItemSpawnMaxDist);
					comboType = COMBO_TYPE.Throw;
				}
			}
		}
		else
		{
			if(comboType == COMBO_TYPE.Throw)
				fNextEnemyGenDist = distX + curChapter.fThrowComboItv;
			else
				fNextEnemyGenDist = distX + curChapter.fMonComboItv;

			nLeftMonComboCount--;
		}


		float fRateTwo = 0;
		// The combo type decides what is picked. Mixed flips a fair coin on every pick.
		if(comboType == COMBO_TYPE.Enemy)
		{
			GetNextEnemy();			
		}
		else if(comboType == COMBO_TYPE.Throw)
		{					
			GetNextThrow();		
		}		
		else
		{			
			fRateTwo = UnityEngine.Random.Range(0f, 1f);

			if(fRateTwo <= 0.5f)
			{				
				GetNextEnemy();
			}			
			else
			{				
				GetNextThrow();
			}

		}
	}

	/// <summary>
	/// Queues the given monster type only if the chapter lists it. If no pool matches, nextEnemy
	/// stays as it was.
	/// </summary>
	public void GetNextEnemy(MON_TYPE mType)
	{
		foreach(SpawnInfo info in curChapter.listEnemy)
		{
			if(mType == info.typeID)
			{	
				nextType = COMBO_TYPE.Enemy;
				EnemyPool tempPool = null;

				foreach(EnemyPool pool in listEnemy)
				{
					if(pool.type == info.typeID)
					{
						tempPool = pool;
						break;
					}
				}

				if(tempPool != null)
					nextEnemy = tempPool.GetNext();

				nMonLv = MyProfile.nEnemyLv + nDeltaLv;
				break;
			}
		}
	}

	/// <summary>
	/// Forces the next throw to the given bullet type and sets a fixed height that the default
	/// throw case uses once.
	/// </summary>
	public void SetNextThrow(BULLET_TYPE type, float fHeight)
	{
		bFixY = true;
		fFixY = fHeight;

		float fOffset = 0;

		foreach(SpawnInfo info in curChapter.listThrowItem)
		{
			if(info.enemyPf.GetComponent<Bullet>().m_BType == type)
			{
				nextType = COMBO_TYPE.Throw;
				nextTItemPf = info.enemyPf;
				nThrowLv = MyProfile.nEnemyLv + nDeltaLv;
				break;
			}
			fOffset += info.fSpawnRate;
		}

	}


	public void ClearEnemy()
	{
		// The huge distance keeps ProcessEnemy from spawning again before the current enemy of
		// each pool is killed.
		fNextEnemyGenDist = 100000f;
		foreach(EnemyPool pool in listEnemy)
		{
			pool.GetCurrent().Die();
		}
	}



	public void GetNextEnemy()
	{
		float fOffset = 0;
		float fRate = UnityEngine.Random.Range(0, curChapter.fTotalEnemyRate);

		foreach(SpawnInfo info in curChapter.listEnemy)
		{
			if(fOffset <= fRate && fOffset + info.fSpawnRate >= fRate)
			{
				// A MeleePower drawn during a combo is replaced by the chapter's first listed
				// enemy type.
				if(info.typeID == MON_TYPE.MeleePower && nLeftMonComboCount > 0)
				{
					nPowerComboCount++;
		
					SpawnInfo powerInfo = curChapter.listEnemy[0];
					nextType = COMBO_TYPE.Enemy;

					EnemyPool tempPool = null;
	
					foreach(EnemyPool pool in listEnemy)
					{
						if(pool.type == powerInfo.typeID)
						{
							tempPool = pool;
							break;
						}
					}
	
					if(tempPool != null)
						nextEnemy = tempPool.GetNext();

					nMonLv = MyProfile.nEnemyLv + nDeltaLv;
				}
				else
				{
					nextType = COMBO_TYPE.Enemy;

					EnemyPool tempPool = null;
	
					foreach(EnemyPool pool in listEnemy)
					{
						if(pool.type == info.typeID)
						{
							tempPool = pool;
							break;
						}
					}
	
					if(tempPool != null)
						nextEnemy = tempPool.GetNext();
	
					nMonLv = MyProfile.nEnemyLv + nDeltaLv;
				}

				break;
			}
			fOffset += info.fSpawnRate;
		}
	}

	public void GetNextThrow()
	{
		float fOffset = 0;
		float fRate = UnityEngine.Random.Range(0, curChapter.fTotalThrowRate);

	   	// Outside combos, the fast dagger gets its own roll, with its spawn rate used as a
	   	// probability, before the weighted draw.
	   	if(curChapter.fastDagger.enemyPf != null && nLeftMonComboCount == 0 && UnityEngine.Random.Range(0, 1.0f) < curChapter.fastDagger.fSpawnRate)
		{
			nextType = COMBO_TYPE.Throw;
			nextTItemPf = curChapter.fastDagger.enemyPf;					
			nThrowLv = MyProfile.nEnemyLv + nDeltaLv;				
		}
		else
		{
			foreach(SpawnInfo info in curChapter.listThrowItem)
			{
				if(fOffset <= fRate && fOffset + info.fSpawnRate >= fRate)
				{
					nextType = COMBO_TYPE.Throw;
					nextTItemPf = info.enemyPf;					
					nThrowLv = MyProfile.nEnemyLv + nDeltaLv;				
					break;
				}
				fOffset += info.fSpawnRate;
			}
		}
	}

	void StartTutorial()
	{
		// Tutorial mode holds back the new-monster pick in SetNextEnemy while it queues a
		// RangeNormal at distance 1.0. NextTutorial then queues an Arrow at height 1.0 and ends
		// the mode.
		bTutorialMode = true;

		fNextEnemyGenDist = 1.0f;
		GetNextEnemy(MON_TYPE.RangeNormal);
	}

	void NextTutorial()
	{
		fNextEnemyGenDist = 3.0f;
		SetNextThrow(BULLET_TYPE.Arrow, 1.0f);
		bTutorialMode = false;
	}

	void UnlockA2()
	{
		UnlockAchievement(2);
	}

	void UnlockA3()
	{
		UnlockAchievement(3);
	}

	private string strA2 = "YOUR_ACHIEVEMENT_ID_A2";
	private string strA3 = "YOUR_ACHIEVEMENT_ID_A3";

	void UnlockAchievement(int nID)
	{
		string strAID = null;

		switch(nID)
		{
			case 2:
				strAID = strA2;
				break;

			case 3:
				strAID = strA3;
				break;
		}

		// Progress is reported only when the player is signed in to Google Play Games. On success,
		// strAID is reused for the localized notice, shown with a sound.
		if(GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
		GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress( 
			strAID, 
			100, 
			(bool success) => 
			{ 
				if(success)
				{
					switch(nID)
					{
						case 2:
							strAID = Localization.Get("GetA2");
							break;
		
						case 3:
							strAID = Localization.Get("GetA3");
							break;
					}

					playManager.ShowNotice(strAID);
					MyProfile.gSoundManager.PlaySound(12);
				}
			} );
	}
}
