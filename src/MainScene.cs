/*
 * Runs the title menu scene. On load it restores the saved profile, audio and language settings,
 * reports any pending score and achievements, and starts a repeating hint bubble. After that, its
 * public handlers respond to menu buttons, toggles and sliders. Upgrade and bonus purchases spend
 * gold or bonus points stored in Defines.MyProfile.g_data, refresh the labels through
 * RefreshUpgrade and RefreshRes, then save the profile. The play, continue and endless handlers
 * write combat stats into the same profile, fade the screen to black and, one second later via
 * Invoke, load scene index 2. One popup panel serves three prompts, and popType records which one
 * is open so the yes and no handlers know what to do.
 */
using UnityEngine;
using System.Text;

public class MainScene : MonoBehaviour 
{
	/// <summary>
	/// How long a hint stays fully visible before HideTalk starts its fade; the fade itself also
	/// lasts this long.
	/// </summary>
	public float fTalkShowTime = 3.0f;
	/// <summary>
	/// Interval between hints; each ShowTalk schedules the next one this far ahead, so the cycle
	/// repeats until cancelled.
	/// </summary>
	public float fTalkRefreshTime = 9.0f; 
	/// <summary>
	/// Holds the hint's localization key as "CHAT" followed by the hint id; the id starts at index
	/// 4, which ShowTalk relies on when it strips the previous id.
	/// </summary>
	private StringBuilder sbChatName = new StringBuilder ( 20 );
	/// <summary>
	/// Reused buffer for the gold and crit percentage labels; it is cleared before each use.
	/// </summary>
	private StringBuilder sbTemp = new StringBuilder ( 20 );
	public GoogleAnalyticsV3 googleAnalytics;
	public GameObject camera;
	public GameObject upgradePanel;
	public GameObject optionPanel;
	public GameObject popupPanel;
	public GameObject BonusPopPanel;
	public GameObject BuyButton;
	public GameObject RateButton;
	public UIButton ConButton;
	public UISprite spriteBack;
	public UILabel textPopText;
	public UILabel textPopReward;
	public UILabel textScore;
	public UILabel textProgress;
	public UILabel textDmg;
	public UILabel textHealth;
	public UILabel textGE;
	public UILabel textCrit;
	public UILabel textDmgCost;
	public UILabel textHealthCost;
	public UILabel textGECost;
	public UILabel textCritCost;
	public UILabel textGold;
	public UILabel textBonusP;
	public UIButton addDmg;
	public UIButton addHp;
	public UIButton addGold;
	public UIButton addCri;
	public UILabel textNotice;
	public UILabel textBonus;
	public UILabel textBonusTitle;
	public UISprite spriteBonusIcon;
	public UIButton getBonusButton;
	public UIButton Bonus1Button;
	public UIButton Bonus2Button;
	public UIButton Bonus3Button;
	public UIButton Bonus4Button;
	public UISprite spriteBonus1;
	public UISprite spriteBonus2;
	public UISprite spriteBonus3;
	public UISprite spriteBonus4;
	public UISlider SfxSlider;
	public UISlider BgmSlider;
	public UIToggle toggleEng;
	public UIToggle toggleKor;
	public UIToggle toggleOn;
	public UIToggle toggleOff;
	public UILabel textTutorial;
	/// <summary>
	/// Which bonus (1 to 4) the bonus popup is showing; -1 until a bonus button is pressed.
	/// </summary>
	private int nSelectedBonus = -1;
	public float fDmgDelta;
	public Ads ad;
	public UISprite talkBox;
	public UILabel textTalk;

	/// <summary>
	/// Set in the inspector; Awake adds one because Random.Range with int arguments excludes its
	/// upper bound, so a value of 10 becomes 11 and ids 1 through 10 can be drawn.
	/// </summary>
	public int nMaxTalkCount;
	/// <summary>
	/// Id of the hint currently shown, after any remapping to 11 or 12; used both to avoid repeats
	/// and to know how many digits to strip from sbChatName.
	/// </summary>
	private int nLastTalk;

	/// <summary>
	/// Gold offered by the rating popup; computed in OnRatePop and paid out in OnRateThis.
	/// </summary>
	private int nRewardGold;
	/// <summary>
	/// Score copied before the profile's score is cleared, so the delayed ShowScore notice can
	/// still display it.
	/// </summary>
	private int nReportedScore;

	/// <summary>
	/// These flags swallow the first notification from each slider or toggle pair, so the values
	/// Awake loaded are not written back or announced with a sound.
	/// </summary>
	private bool bFirstBgmSet = false;
	private bool bFirstSfxSet = false;
	private bool bFirstToggle = false;
	private bool bFirstToggleUI = false;

	private string strLeaderBoard = "LEADERBOARD_ID";
	private string strA1 = "ACHIEVEMENT_ID_1";
	private string strA4 = "ACHIEVEMENT_ID_4";
	private string strA5 = "ACHIEVEMENT_ID_5";

	public enum PopType
	{
		PopBuy,
		PopRating,
		PopComp
	}
	/// <summary>
	/// Which prompt the shared popup panel is showing; OnBuyYes and OnBuyNo branch on it.
	/// </summary>
	private PopType popType;

	private DataManager dataManager;

	void Awake()
	{
		// The profile must be initialised and loaded before anything below reads g_data or BgmMgr.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Defines.MyProfile.Init();
		Defines.MyProfile.Load();
		
		// Starts with the screen fully covered and fades the cover out over one second.
		spriteBack.alpha = 1.0f;
		spriteBack.depth = 9;
		TweenAlpha.Begin(spriteBack.gameObject, 1.0f, 0.0f);

		RefreshRes();
		
		upgradePanel.SetActive(false);

		if(Defines.MyProfile.bLite)
			ad.InitBanner();
		
		if( upgradePanel )
			upgradePanel.SetActive( false );
		
		if( optionPanel )
			optionPanel.SetActive(false);
		
		if( popupPanel )
			popupPanel.SetActive(false);

		if( BonusPopPanel )
			BonusPopPanel.SetActive(false);



		//options volume setting
		float fTempVolume = 0.6f;
		// Without a stored value, the sound effects volume falls back to 0.6.
		if( PlayerPrefs.HasKey( "SfxVolume" ) )
		{
			fTempVolume = PlayerPrefs.GetFloat("SfxVolume");
			SfxSlider.sliderValue = fTempVolume;
			Defines.MyProfile.BgmMgr.ChangeSFXVolume( fTempVolume );
		}
		else
		{
			SfxSlider.sliderValue = fTempVolume;
			Defines.MyProfile.BgmMgr.ChangeSFXVolume( fTempVolume );
		}
		
		// fTempVolume still holds the SFX value here, so when no BGM volume is stored the music
		// starts at the stored SFX level, which is 0.6 only if that key was also missing.
		if( PlayerPrefs.HasKey( "BgmVolume" ) )
		{
			fTempVolume = PlayerPrefs.GetFloat( "BgmVolume" );
			BgmSlider.sliderValue = fTempVolume;
			Defines.MyProfile.BgmMgr.ChangeBGMVolume( fTempVolume );
		}
		else
		{
			BgmSlider.sliderValue = fTempVolume;
			Defines.MyProfile.BgmMgr.ChangeBGMVolume( fTempVolume );
		}
		
		// ARUI defaults to on; because the key is created here, the read further down finds it.
		if ( !PlayerPrefs.HasKey( "ARUI" ) )
			PlayerPrefs.SetInt("ARUI", 1);

		// Both language toggles are cleared before one of them is switched on below.
		toggleKor.value = false;
		toggleEng.value = false;
		
		// A stored language wins; otherwise the device language picks Korean or English, and the
		// choice is saved for later launches.
		if ( PlayerPrefs.HasKey( "Lang" ) )
		{
			Localization.language = PlayerPrefs.GetString( "Lang" );
			
			if ( Localization.language == "Korean")
				toggleKor.value = true;
			else
				toggleEng.value = true;
		}
		else
		{
			if( Application.systemLanguage == SystemLanguage.Korean)
			{
				Localization.language = "Korean";
				PlayerPrefs.SetString ("Lang", Localization.language);
				toggleKor.value = true;
			}
			else
			{
				Localization.language = "English";
				PlayerPrefs.SetString ("Lang", Localization.language);
				toggleEng.value = true;
			}
		}

		if ( PlayerPrefs.HasKey( "ARUI" ) )
		{
			if ( PlayerPrefs.GetInt("ARUI") > 0)
				toggleOn.value = true;
			else
				toggleOff.value = true;
		}
		else
			toggleOn.value = true;

		// Seeds the buffer with a one-digit id so the first ShowTalk has a digit to strip.
		sbChatName.Append( "CHAT0" ); 
		// Random.Range(0, 1) with ints returns 0, so hint 1 (or its full-build form, 11) is shown
		// at once; ShowTalk then keeps rescheduling itself.
		if( Random.Range( 0, 1 ) == 0)
			ShowTalk( 1 );
		else
			ShowTalk( 2 );
		nMaxTalkCount++;


		// The buy button appears only in the lite build.
		if( Defines.MyProfile.bLite )
			BuyButton.SetActive( true );
		else
			BuyButton.SetActive( false );

		dataManager = this.gameObject.GetComponent<DataManager>();

		// The label shows the opposite of the stored flag, "Off" while the tutorial is on, which
		// is the state a press would switch to.
		if( Defines.MyProfile.g_data.bTutorial )
			textTutorial.text = "Off";
		else
			textTutorial.text = "On";

		// G7 gives up to seven significant digits, so 12.5 shows as "12.5%".
		textProgress.text = Defines.MyProfile.g_data.fProgress.ToString("G7") + "%";
		
		// Continue stays disabled until at least one chapter has been reached.
		if( Defines.MyProfile.g_data.nLastChapter == 0 )
		{
			ConButton.isEnabled = false;
		}
		else
		{
			ConButton.isEnabled = true;
		}

		//rate this
		if( !Defines.MyProfile.bNaver && PlayerPrefs.GetInt("Rated" ) != -1)
		{
			// "Rated" holds the chapter at which the rating prompt appears, or -1 once the game is
			// rated. A missing key reads as 0, which passes the -1 check, and is then set to 3 so
			// the first prompt waits until the last chapter reaches 3.
			if( !PlayerPrefs.HasKey( "Rated" ) )
			{
				PlayerPrefs.SetInt( "Rated", 3 );
			}
			else
			{
				if( PlayerPrefs.GetInt("Rated" ) <= Defines.MyProfile.g_data.nLastChapter )
				{
					Invoke ("OnRatePop", 0.5f);
				}
			}
		}
		else
		{
			// The rate button is hidden on the bNaver build and after the game has been rated.
			RateButton.SetActive( false );
		}

		//google analytics
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory("PlayInfo")
		                         .SetEventAction("Reached")
		                         .SetEventLabel("chapter")
		                         .SetEventValue((long) Defines.MyProfile.g_data.nLastChapter));	

		//score
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

		// The result arrives through the callback, which records it in bGPGSReady for the check
		// below.
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if (success) {
				Defines.MyProfile.bGPGSReady = true;
			} else {
				Defines.MyProfile.bGPGSReady = false;
			}
		});

		// A score left by the last game is handled once: nScore is cleared below whether or not it
		// could be reported.
		if( ( Defines.MyProfile.nScore > 0 ) && GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () )
		{
			if( Defines.MyProfile.bGPGSReady )
			{
				// Copied before nScore is cleared, so ShowScore can display it one second after a
				// successful report.
				nReportedScore = Defines.MyProfile.nScore;
				GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(Defines.MyProfile.nScore, strLeaderBoard, (bool success) => {
					if (success) 
					{
						Invoke( "ShowScore", 1.0f );
						
						//이 스코어가 하이스코어보다 높은 경우, 하이스코어에 저장.
						if( Defines.MyProfile.nScore > Defines.MyProfile.g_data.nHighScore )
							Defines.MyProfile.g_data.nHighScore = Defines.MyProfile.nScore;
						
						GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(strLeaderBoard);
					}
				});
			}
			else
			{
				ShowNotice( Localization.Get( "LogInMsg" ) );
			}
			
			Defines.MyProfile.nScore = 0;
		}
		
		//unlock achievements
		if( !PlayerPrefs.HasKey( "A4" ) && Defines.MyProfile.g_data.nClearCount == 1 )
		{
			// The flag is stored before the delayed unlock runs, so later loads skip it. Clear
			// counts 1 and 3 lead to achievements 4 and 5, and only one of them is attempted per
			// load.
			PlayerPrefs.SetInt("A4", 1);
			Invoke("UnlockA4", 1.0f );
		}
		else if( !PlayerPrefs.HasKey( "A5" ) && Defines.MyProfile.g_data.nClearCount == 3 )
		{
			PlayerPrefs.SetInt("A5", 1);
			Invoke("UnlockA5", 1.0f );
		}
	}

	void OnEnable() 
	{
	}

	void OnDestroy()
	{
		// Sends queued analytics hits before this object is destroyed.
		googleAnalytics.DispatchHits();
	}

	/// <summary>
	/// Letterboxes or pillarboxes the camera viewport to a centred 16:10 area. At 800x600,
	/// 1.333/1.6 = 0.833, so the height is 0.833 with y 0.083. At 1920x1080 the ratio is 1.111, so
	/// the width is 0.9 with x 0.05.
	/// </summary>
	void ChangeAspect()
	{
		float targetAspect = 16.0f / 10.0f;
		float windowAspect = (float)Screen.width / Screen.height;
		float scaleHeight =windowAspect / targetAspect ;         
		
		if(scaleHeight < 1.0f)
		{
			Rect rect = camera.camera.rect;
			
			rect.width = 1.0f;
			rect.height = scaleHeight;
			rect.x = 0;
			rect.y = (1.0f - scaleHeight) / 2.0f;
			
			camera.camera.rect = rect;
		}
		else
		{
			float scalewidth = 1.0f / scaleHeight;
			
			Rect rect = camera.camera.rect;
			
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			
			camera.camera.rect = rect;
		}
		
	}
	
	void Update()
	{
		// Escape is also the Android back key; here it quits from the menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Starts a normal run from chapter 0. Stats are looked up in the DataManager table by the
	/// current upgrade level, such as row nDmgLv of "Dmg", and written to the profile. StartGame
	/// runs one second later, when the fade to black has finished.
	/// </summary>
	public void OnPlayKnight()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		spriteBack.alpha = 0.0f;
		spriteBack.depth = 9;
		
		TweenAlpha.Begin(spriteBack.gameObject, 1.0f, 1.0f);
		
		Defines.MyProfile.g_data.fAttackDmg = System.Convert.ToSingle( dataManager.Get( "Dmg", Defines.MyProfile.g_data.nDmgLv ) );
		Defines.MyProfile.g_data.fMaxHp = System.Convert.ToSingle( dataManager.Get( "Hp", Defines.MyProfile.g_data.nHpLv ) );
		Defines.MyProfile.g_data.nExtraGoldRate = System.Convert.ToInt32( dataManager.Get( "Gold", Defines.MyProfile.g_data.nGoldLv ) );
		Defines.MyProfile.g_data.nCritRate = System.Convert.ToInt32( dataManager.Get( "Cri", Defines.MyProfile.g_data.nCriLv ) );
		
		Defines.MyProfile.bEndless = false;
		
		Invoke("StartGame", 1.0f);
	}
	
	/// <summary>
	/// Endless mode needs a signed-in games account outside the editor and uses fixed base stats,
	/// so upgrade levels have no effect there.
	/// </summary>
	public void OnEndless()
	{
		if( GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated () == false && Application.isEditor == false)
		{
			ShowNotice( Localization.Get( "LogInMsg" ) );
			return;
		}
		

		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		spriteBack.alpha = 0.0f;
		spriteBack.depth = 9;
		
		TweenAlpha.Begin(spriteBack.gameObject, 1.0f, 1.0f);
		
		Defines.MyProfile.g_data.fAttackDmg = 80.0f;
		Defines.MyProfile.g_data.fMaxHp = 100.0f;
		Defines.MyProfile.g_data.nExtraGoldRate = 0;
		Defines.MyProfile.g_data.nCritRate = 0;
		
		Defines.MyProfile.bEndless = true;
		
		Invoke("StartGame", 1.0f);
	}
	
	/// <summary>
	/// Uses the same stat setup as OnPlayKnight, but ContinueGame resumes from the last reached
	/// chapter.
	/// </summary>
	public void OnContinue()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		spriteBack.alpha = 0.0f;
		spriteBack.depth = 9;
		
		TweenAlpha.Begin(spriteBack.gameObject, 1.0f, 1.0f);
		
		Defines.MyProfile.g_data.fAttackDmg = System.Convert.ToSingle( dataManager.Get( "Dmg", Defines.MyProfile.g_data.nDmgLv ) );
		Defines.MyProfile.g_data.fMaxHp = System.Convert.ToSingle( dataManager.Get( "Hp", Defines.MyProfile.g_data.nHpLv ) );
		Defines.MyProfile.g_data.nExtraGoldRate = System.Convert.ToInt32( dataManager.Get( "Gold", Defines.MyProfile.g_data.nGoldLv ) );
		Defines.MyProfile.g_data.nCritRate = System.Convert.ToInt32( dataManager.Get( "Cri", Defines.MyProfile.g_data.nCriLv ) );
		
		Defines.MyProfile.bEndless = false;

		Invoke("ContinueGame", 1.0f);
	}

	/// <summary>
	/// Invoked by name after the fade; it logs the chapter being played and loads scene index 2.
	/// </summary>
	public void StartGame()
	{
		Defines.MyProfile.nPlayChapter = 0;
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory("PlayInfo")
		                         .SetEventAction("Played")
		                         .SetEventLabel("chapter")
		                         .SetEventValue((long) Defines.MyProfile.nPlayChapter));
		Application.LoadLevel( 2 );
	}
	public void ContinueGame()
	{
		Defines.MyProfile.nPlayChapter = Defines.MyProfile.g_data.nLastChapter;
		googleAnalytics.LogEvent(new EventHitBuilder()
		                         .SetEventCategory("PlayInfo")
		                         .SetEventAction("Played")
		                         .SetEventLabel("chapter")
		                         .SetEventValue((long) Defines.MyProfile.nPlayChapter));		
		
		Application.LoadLevel( 2 );
	}

	/// <summary>
	/// Closes any open panel first, then fills the upgrade labels before the panel is seen.
	/// </summary>
	public void OnUpgrade()
	{
		OnClose();
		
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		upgradePanel.SetActive( true );

		RefreshUpgrade();
	}

	/// <summary>
	/// For each of the four stats, shows the current value and the cost of the next level. An empty
	/// cost string from DataManager marks the maximum level: the label says MAX and the button is
	/// disabled. Otherwise the cost is parsed back from the label and compared with gold, so a
	/// button is enabled only when the player can afford it. The On*Add handlers read that same
	/// label as the price. The bonus icons are then switched between owned (Bonus_) and unowned
	/// (DBonus_) sprites.
	/// </summary>
	void RefreshUpgrade()
	{
		string strTemp = null;
		
		textDmg.text = dataManager.Get( "Dmg", Defines.MyProfile.g_data.nDmgLv );
		
		strTemp = dataManager.Get( "DmgCost", Defines.MyProfile.g_data.nDmgLv + 1 );
		textDmgCost.text = strTemp;
		
		//maxlevel
		if( strTemp == string.Empty )
		{
			textDmgCost.text = Localization.Get("MAX");
			addDmg.isEnabled = false;
			textDmgCost.color = Color.red;
		}
		else if( System.Convert.ToInt32( textDmgCost.text) > Defines.MyProfile.g_data.nGold )
		{
			addDmg.isEnabled = false;
			textDmgCost.color = Color.red;
		}
		else
		{
			addDmg.isEnabled = true;
			textDmgCost.color = Color.white;
		}

		textHealth.text = dataManager.Get( "Hp", Defines.MyProfile.g_data.nHpLv );
		
		strTemp = dataManager.Get( "HpCost", Defines.MyProfile.g_data.nHpLv + 1 );
		textHealthCost.text = strTemp;

		//maxlevel
		if( strTemp == string.Empty )
		{
			textHealthCost.text = Localization.Get("MAX");
			addHp.isEnabled = false;
			textHealthCost.color = Color.red;
		}
		else if( System.Convert.ToInt32( textHealthCost.text) > Defines.MyProfile.g_data.nGold )
		{
			addHp.isEnabled = false;
			textHealthCost.color = Color.red;
		}
		else
		{
			addHp.isEnabled = true;
			textHealthCost.color = Color.white;
		}



		sbTemp.Remove(0, sbTemp.Length);
		// Gold and crit values are shown as percentages, such as "15 %".
		sbTemp.Append( dataManager.Get( "Gold", Defines.MyProfile.g_data.nGoldLv ) );
		sbTemp.Append( " %" );
		textGE.text = sbTemp.ToString();
		
		strTemp = dataManager.Get( "GoldCost", Defines.MyProfile.g_data.nGoldLv + 1 );
		textGECost.text = strTemp;

		//maxlevel
		if( strTemp == string.Empty )
		{
			textGECost.text = Localization.Get("MAX");
			addGold.isEnabled = false;
			textGECost.color = Color.red;
		}
		else if( System.Convert.ToInt32( textGECost.text) > Defines.MyProfile.g_data.nGold )
		{
			addGold.isEnabled = false;
			textGECost.color = Color.red;
		}
		else
		{
			addGold.isEnabled = true;
			textGECost.color = Color.white;
		}
		
		sbTemp.Remove(0, sbTemp.Length);
		sbTemp.Append( dataManager.Get( "Cri", Defines.MyProfile.g_data.nCriLv ) );
		sbTemp.Append( " %" );
		textCrit.text = sbTemp.ToString();
		
		strTemp = dataManager.Get( "CriCost", Defines.MyProfile.g_data.nCriLv + 1 );
		textCritCost.text = strTemp;

		//maxlevel
		if( strTemp == string.Empty )
		{
			textCritCost.text = Localization.Get("MAX");
			addCri.isEnabled = false;
			textCritCost.color = Color.red;
		}
		else if( System.Convert.ToInt32( textCritCost.text) > Defines.MyProfile.g_data.nGold )
		{
			addCri.isEnabled = false;
			textCritCost.color = Color.red;
		}
		else
		{
			addCri.isEnabled = true;
			textCritCost.color = Color.white;
		}


		//bonus
		if( Defines.MyProfile.g_data.bBonusCrit )
		{
			Bonus1Button.normalSprite = "Bonus_01";
			spriteBonus1.spriteName = "Bonus_01";
		}
		else
		{
			Bonus1Button.normalSprite = "DBonus_01";
			spriteBonus1.spriteName = "DBonus_01";
		}
		if( Defines.MyProfile.g_data.bBonusSB )
		{
			spriteBonus2.spriteName = "Bonus_02";
			Bonus2Button.normalSprite = "Bonus_02";
		}
		else
		{
			spriteBonus2.spriteName = "DBonus_02";
			Bonus2Button.normalSprite = "DBonus_02";
		}
		if( Defines.MyProfile.g_data.bBonusEvade )
		{
			spriteBonus3.spriteName = "Bonus_03";
			Bonus3Button.normalSprite = "Bonus_03";
		}
		else
		{
			spriteBonus3.spriteName = "DBonus_03";
			Bonus3Button.normalSprite = "DBonus_03";
		}
		if( Defines.MyProfile.g_data.bBonusDR )
		{
			spriteBonus4.spriteName = "Bonus_04";
			Bonus4Button.normalSprite = "Bonus_04";
		}
		else
		{
			spriteBonus4.spriteName = "DBonus_04";
			Bonus4Button.normalSprite = "DBonus_04";
		}
	}

	public void OnCredit()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );

		// Cancelling the pending calls restarts the hint cycle, so the credit line gets the full
		// show time before the next hint appears.
		CancelInvoke("HideTalk");
		CancelInvoke("ShowTalk");
		
		textTalk.text = Localization.Get("DEV");
		
		talkBox.alpha = 1.0f;
		// A zero-length tween to full alpha replaces any fade still running on the bubble.
		TweenAlpha.Begin(talkBox.gameObject, 0.0f, 1.0f);	
		
		Invoke( "HideTalk", fTalkShowTime );
		Invoke( "ShowTalk", fTalkRefreshTime );
	}
	
	/// <summary>
	/// The price is read from the cost label that RefreshUpgrade filled for the current level; that
	/// method disables this button when the label says MAX or the price exceeds gold. The labels
	/// are then refreshed for the new level and the profile is saved.
	/// </summary>
	public void OnAddDmg()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		Defines.MyProfile.gSoundManager.PlaySound( 4 );
		Defines.MyProfile.g_data.nGold -= System.Convert.ToInt32(textDmgCost.text);
		Defines.MyProfile.g_data.nDmgLv ++;
		RefreshUpgrade();
		RefreshRes();
		Defines.MyProfile.Save();
	}
	
	public void OnRemoveDmg()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		// Lowers the stored attack value by 3 and shows it, without touching the level or gold.
		Defines.MyProfile.g_data.fAttackDmg -= 3;
		textDmg.text = Defines.MyProfile.g_data.fAttackDmg.ToString();
		Defines.MyProfile.Save();
	}
	
	public void OnAddHealth()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		Defines.MyProfile.gSoundManager.PlaySound( 4 );
		Defines.MyProfile.g_data.nGold -= System.Convert.ToInt32(textHealthCost.text);
		Defines.MyProfile.g_data.nHpLv ++;
		RefreshUpgrade();
		RefreshRes();
		Defines.MyProfile.Save();
	}
	
	public void OnRemoveHealth()
	{

	}
	
	public void OnAddGoldEarn()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		Defines.MyProfile.gSoundManager.PlaySound( 4 );

		Defines.MyProfile.g_data.nGold -= System.Convert.ToInt32(textGECost.text);
		Defines.MyProfile.g_data.nGoldLv ++;
		RefreshUpgrade();
		RefreshRes();
		Defines.MyProfile.Save();
	}
	
	public void OnRemoveGoldEarn()
	{
		
	}
	
	public void OnAddCritical()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		Defines.MyProfile.gSoundManager.PlaySound( 4 );
		Defines.MyProfile.g_data.nGold -= System.Convert.ToInt32(textCritCost.text);
		Defines.MyProfile.g_data.nCriLv ++;
		RefreshUpgrade();
		RefreshRes();
		Defines.MyProfile.Save();
	}
	
	public void OnRemoveCritical()
	{
		
	}

	public void OnBuy()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 3 );
		
		OnBuyPop();
	}

	/// <summary>
	/// The reward is 400 gold per reached chapter with a floor of 1000. Chapter 2 gives 800, which
	/// is raised to 1000; chapter 5 gives 2000.
	/// </summary>
	public void OnRatePop()
	{
		popType = PopType.PopRating;
		textPopReward.gameObject.SetActive( true );
		nRewardGold = Defines.MyProfile.g_data.nLastChapter * 400;

		if( nRewardGold < 1000 )
			nRewardGold = 1000;

		textPopText.text = Localization.Get( "CHAT2" );
		textPopReward.text = Localization.Get( "Reward" ) + " : " + nRewardGold.ToString() + " " + Localization.Get( "Gold" );
		popupPanel.SetActive(true);
	}

	public void OnBuyPop()
	{
		popType = PopType.PopBuy;
		textPopReward.gameObject.SetActive( false );
		textPopText.text = Localization.Get( "CHAT1" );
		popupPanel.SetActive(true);
	}
	
	public void OnCompMode()
	{
		popType = PopType.PopComp;
		textPopReward.gameObject.SetActive( false );
		textPopText.text = Localization.Get( "CmptDesc" );
		popupPanel.SetActive(true);
	}

	/// <summary>
	/// The popup is hidden before the chosen action runs.
	/// </summary>
	public void OnBuyYes()
	{
		popupPanel.SetActive(false);

		switch( popType )
		{
		case PopType.PopBuy:
			Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.DefendOrDie" );
			break;
		case PopType.PopRating:
			OnRateThis();
			break;
		case PopType.PopComp:
			OnEndless();
			break;
		}

	}
	
	public void OnBuyNo()
	{
		switch( popType )
		{
		case PopType.PopBuy:
			Defines.MyProfile.gSoundManager.PlaySound( 5 );
			break;
		case PopType.PopRating:
			Defines.MyProfile.gSoundManager.PlaySound( 5 );
			// Declining moves the next prompt three chapters past the current last chapter; from
			// chapter 5, it returns at chapter 8.
			PlayerPrefs.SetInt( "Rated", 3 + Defines.MyProfile.g_data.nLastChapter );

			break;
		case PopType.PopComp:
			break;
		}


		popupPanel.SetActive(false);
	}

	/// <summary>
	/// Pays the reward computed by OnRatePop and marks the game as rated with -1, which stops the
	/// Awake prompt and turns hint 2 into 12. It then opens the store page of the matching build
	/// and unlocks achievement 1 one second later.
	/// </summary>
	public void OnRateThis()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 4 );
		
		Defines.MyProfile.g_data.nGold += nRewardGold;
		Defines.MyProfile.Save();
		RefreshRes();
		
		RateButton.SetActive ( false );
		
		PlayerPrefs.SetInt( "Rated", -1 );

		if( Defines.MyProfile.bLite )
			Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.DefendOrDieLite" );
		else
			Application.OpenURL( "https://play.google.com/store/apps/details?id=com.example.DefendOrDie" );

		Invoke( "UnlockA1", 1.0f );

	}

	public void OnOption()
	{
		OnClose();
		
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		
		if( optionPanel )
			optionPanel.SetActive(true);
	}
	
	/// <summary>
	/// Only one panel is closed per call, and the option panel takes precedence.
	/// </summary>
	public void OnConfirm()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		
		if( optionPanel.activeInHierarchy )
		   optionPanel.SetActive(false);
		else if( upgradePanel.activeInHierarchy )
			upgradePanel.SetActive(false);
	}
	
	public void OnClose()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		
		if( optionPanel.activeInHierarchy )
			optionPanel.SetActive(false);
		else if( upgradePanel.activeInHierarchy )
			upgradePanel.SetActive(false);
	}

	/// <summary>
	/// Both UI toggles share bFirstToggleUI, so the first call to either is skipped, leaving the
	/// value Awake loaded untouched.
	/// </summary>
	public void OnUIOn( bool bState )
	{
		if( bState && bFirstToggleUI )
		{
			Defines.MyProfile.gSoundManager.PlaySound( 2 );
			PlayerPrefs.SetInt("ARUI", 1);
		}

		bFirstToggleUI = true;
	}
	
	public void OnUIOff( bool bState )
	{
		if( bState && bFirstToggleUI )
		{
			Defines.MyProfile.gSoundManager.PlaySound( 2 );
			PlayerPrefs.SetInt("ARUI", 0);
		}

		bFirstToggleUI = true;
	}

	/// <summary>
	/// The two language handlers share bFirstToggle in the same way, so only later changes save a
	/// language and play a sound.
	/// </summary>
	public void OnKorean( bool bState)
	{
		if( bState && bFirstToggle )
		{
			Defines.MyProfile.gSoundManager.PlaySound( 2 );
			Localization.language = "Korean";
			PlayerPrefs.SetString ("Lang", Localization.language);
		}
		
		bFirstToggle = true;
	}
	
	public void OnEnglish( bool bState)
	{
		if( bState && bFirstToggle )
		{
			Defines.MyProfile.gSoundManager.PlaySound( 2 );
			Localization.language = "English";
			PlayerPrefs.SetString ("Lang", Localization.language);
		}

		bFirstToggle = true;
	}

	/// <summary>
	/// The first call is skipped; later values are saved and applied to the music volume.
	/// </summary>
	public void OnMusicChange(float fValue)
	{
		if( bFirstBgmSet )
		{
			PlayerPrefs.SetFloat("BgmVolume", fValue );
			Defines.MyProfile.BgmMgr.ChangeBGMVolume( fValue );
		}
		bFirstBgmSet = true;
	}
	
	/// <summary>
	/// Unlike OnMusicChange, the flag is set only on the skipped call; the effect is the same.
	/// </summary>
	public void OnSoundChange(float fValue)
	{
		if(bFirstSfxSet)
		{
			PlayerPrefs.SetFloat("SfxVolume", fValue );
			Defines.MyProfile.BgmMgr.ChangeSFXVolume( fValue );
		}
		else
		{
			bFirstSfxSet = true;
		}
	}


	/// <summary>
	/// Picks a random hint from 1 to nMaxTalkCount - 1, rerolling when it matches the one shown
	/// last. Hint 1 becomes 11 in the full build, and hint 2 becomes 12 once rated. If the last id
	/// was 11 and the draw is 3, the key becomes "CHAT3". The bubble is shown, faded after
	/// fTalkShowTime, and the next call is scheduled, which keeps the cycle going.
	/// </summary>
	public void ShowTalk()
	{
		if( nLastTalk >= 10 )
		{
			// The key is "CHAT" plus the id of the last hint; ids from 10 (10, 11, 12) have two
			// digits, so two characters are cut, otherwise one. Awake seeds "CHAT0" so the first
			// call has a digit to remove.
			sbChatName.Remove ( 4, 2 ) ;
		}
		else
		{
			sbChatName.Remove ( 4, 1 ) ;
		}

		int rand = Random.Range (1, nMaxTalkCount);

		//same as last talk, reroll
		while( rand == nLastTalk )
			rand = Random.Range (1, nMaxTalkCount);
		
		if( rand == 1 ) //lite or full
		{
			if( !Defines.MyProfile.bLite ) 
				rand = 11;
		}
		else if( rand == 2 ) //open rate
		{
			if( PlayerPrefs.GetInt( "Rated" ) == -1 )
				rand = 12;
		}

		nLastTalk = rand;
		sbChatName.Append( rand );

		textTalk.text = Localization.Get(sbChatName.ToString());
		talkBox.alpha = 1.0f;

		Invoke( "HideTalk", fTalkShowTime );
		Invoke( "ShowTalk", fTalkRefreshTime );
	}
	
	/// <summary>
	/// Shows a specific hint with the same remapping. The strip uses the previous nLastTalk before
	/// it is overwritten, so the old id is removed correctly whatever the new id's length.
	/// </summary>
	public void ShowTalk( int nId )
	{

		if( nId == 1 ) //lite or full
		{
			if( !Defines.MyProfile.bLite ) 
				nId = 11;
		}
		else if( nId == 2 ) //open rate
		{
			if( PlayerPrefs.GetInt( "Rated" ) == -1 )
				nId = 12;
		}

		if( nLastTalk >= 10 )
		{
			sbChatName.Remove ( 4, 2 ) ;
		}
		else
		{
			sbChatName.Remove ( 4, 1 ) ;
		}

		nLastTalk = nId;
		sbChatName.Append( nId );
		
		textTalk.text = Localization.Get(sbChatName.ToString());
		talkBox.alpha = 1.0f;
		
		Invoke( "HideTalk", fTalkShowTime );
		Invoke( "ShowTalk", fTalkRefreshTime );
	}

	/// <summary>
	/// Fades the bubble out over fTalkShowTime rather than hiding it at once.
	/// </summary>
	public void HideTalk()
	{
		TweenAlpha.Begin(talkBox.gameObject, fTalkShowTime, 0.0f);	
	}

	public void RefreshRes()
	{
		textGold.text = Defines.MyProfile.g_data.nGold.ToString();
		textBonusP.text = Defines.MyProfile.g_data.nBonusPoint.ToString();
	}

	//bonus
	public void OnBonus1()
	{
		nSelectedBonus = 1;
		OpenBonusPop();
	}

	public void OnBonus2()
	{
		nSelectedBonus = 2;
		OpenBonusPop();
	}

	public void OnBonus3()
	{
		nSelectedBonus = 3;
		OpenBonusPop();
	}

	public void OnBonus4()
	{
		nSelectedBonus = 4;
		OpenBonusPop();
	}

	/// <summary>
	/// The get button ends up enabled only with at least one bonus point and when the selected
	/// bonus is not yet owned; the icon shows the owned or unowned sprite.
	/// </summary>
	void OpenBonusPop()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );

		if( Defines.MyProfile.g_data.nBonusPoint <= 0 )
			getBonusButton.isEnabled = false;
		else
			getBonusButton.isEnabled = true;

		switch( nSelectedBonus )
		{
		case 1:
			textBonusTitle.text = Localization.Get("BONUSNAME1");
			textBonus.text = Localization.Get("BONUS1");
			if( Defines.MyProfile.g_data.bBonusCrit )
			{
				getBonusButton.isEnabled = false;
				spriteBonusIcon.spriteName = "Bonus_01";
			}
			else
				spriteBonusIcon.spriteName = "DBonus_01";
			break;
		case 2:
			textBonusTitle.text = Localization.Get("BONUSNAME2");
			textBonus.text = Localization.Get("BONUS2");
			if( Defines.MyProfile.g_data.bBonusSB )
			{
				getBonusButton.isEnabled = false;
				spriteBonusIcon.spriteName = "Bonus_02";
			}
			else
				spriteBonusIcon.spriteName = "DBonus_02";
			break;
		case 3:
			textBonusTitle.text = Localization.Get("BONUSNAME3");
			textBonus.text = Localization.Get("BONUS3");
			if( Defines.MyProfile.g_data.bBonusEvade )
			{
				getBonusButton.isEnabled = false;
				spriteBonusIcon.spriteName = "Bonus_03";
			}
			else
				spriteBonusIcon.spriteName = "DBonus_03";
			break;
		case 4:
			textBonusTitle.text = Localization.Get("BONUSNAME4");
			textBonus.text = Localization.Get("BONUS4");
			if( Defines.MyProfile.g_data.bBonusDR )
			{
				getBonusButton.isEnabled = false;
				spriteBonusIcon.spriteName = "Bonus_04";
			}
			else
				spriteBonusIcon.spriteName = "DBonus_04";
			break;
		}
		
		BonusPopPanel.SetActive( true );
	}

	/// <summary>
	/// Marks the selected bonus as owned, updates its menu icon, spends one point and saves. It is
	/// reached through the popup button that OpenBonusPop enables.
	/// </summary>
	public void OnGetBonus()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 1 );
		switch( nSelectedBonus )
		{
		case 1:
			Defines.MyProfile.g_data.bBonusCrit = true;
			Bonus1Button.normalSprite = "Bonus_01";
			spriteBonus1.spriteName = "Bonus_01";
			break;
		case 2:
			Defines.MyProfile.g_data.bBonusSB = true;
			Bonus2Button.normalSprite = "Bonus_02";
			spriteBonus2.spriteName = "Bonus_02";
			break;
		case 3:
			Defines.MyProfile.g_data.bBonusEvade = true;
			Bonus3Button.normalSprite = "Bonus_03";
			spriteBonus3.spriteName = "Bonus_03";
			break;
		case 4:
			Defines.MyProfile.g_data.bBonusDR = true;
			Bonus4Button.normalSprite = "Bonus_04";
			spriteBonus4.spriteName = "Bonus_04";
			break;
		}
		
		Defines.MyProfile.g_data.nBonusPoint--;
		Defines.MyProfile.Save();
		
		
		ShowNotice( Localization.Get("BONUSGET") );
		
		OnCloseBonusPop();

		RefreshRes();
	}
	
	public void OnCloseBonusPop()
	{
		Defines.MyProfile.gSoundManager.PlaySound( 0 );
		BonusPopPanel.SetActive( false ); 
	}

	//tutorial
	public void OnTutorial()
	{
		if( Defines.MyProfile.g_data.bTutorial )
		{
			Defines.MyProfile.g_data.bTutorial = false;
			textTutorial.text = "On";
		}
		else
		{
			Defines.MyProfile.g_data.bTutorial = true;
			textTutorial.text = "Off";
		}
		Defines.MyProfile.Save();
	}

	/// <summary>
	/// Restarts the notice at full opacity and fades it over three seconds; a new notice replaces
	/// one that is still fading.
	/// </summary>
	public void ShowNotice( string str )
	{
		textNotice.gameObject.SetActive(true);
		textNotice.text = str;
		textNotice.alpha = 1.0f;
		TweenAlpha.Begin(textNotice.gameObject, 3.0f, 0.0f);
	}

	public void OnShowA()
	{
		if( GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() )
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
		}
		else
		{
			Debug.Log("msg");
			ShowNotice ( Localization.Get ( "LogInMsg" ) );
		}
	}

	public void OnShowRank()
	{
		if( GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() )
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI( strLeaderBoard );
		}
		else
		{
			ShowNotice ( Localization.Get ( "LogInMsg" ) );
		}
	}
	
	/// <summary>
	/// Invoked one second after a successful score report.
	/// </summary>
	void ShowScore()
	{
		ShowNotice ( Localization.Get ( "NoticeScore" ) + nReportedScore.ToString() );
	}

	void UnlockA1()
	{
		UnlockAchievement(1);
	}
	void UnlockA4()
	{
		UnlockAchievement(4);
	}
	void UnlockA5()
	{
		UnlockAchievement(5);
	}

	/// <summary>
	/// Maps ids 1, 4 and 5 to achievement ids and does nothing if not signed in. On success, strAID
	/// is reused to hold the localized message, which is shown with a sound.
	/// </summary>
	void UnlockAchievement( int nID )
	{
		string strAID = null;
		switch(nID)
		{
		case 1:
			strAID = strA1;
			break;
		case 4:
			strAID = strA4;
			break;
		case 5:
			strAID = strA5;
			break;
		}

		if( GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() )
		{
			GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(strAID, 100.0, (bool success) => {
				if (success) 
				{
					switch(nID)
					{
					case 1:
						strAID = Localization.Get("GetA1");
						break;
					case 4:
						strAID = Localization.Get("GetA4");
						break;
					case 5:
						strAID = Localization.Get("GetA5");
						break;
					}
					ShowNotice ( strAID );
					Defines.MyProfile.gSoundManager.PlaySound( 1 );
				}
			});
		}
	}
}
