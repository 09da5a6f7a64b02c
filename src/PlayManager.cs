/*
 * Runs one play scene of a side-scrolling game. Awake sets up 2D collision rules and the UI, and
 * registers this object as Defines.MyProfile.g_manager. Each frame, Update refreshes the
 * endless-mode score, reads touch or mouse input into shield slides and bonus taps, moves ground
 * pieces ahead of the player and starts tutorials that are due. Other components call back through
 * g_manager to add gold, show pooled damage numbers, play pooled sounds and drop coins or items.
 * Tutorials and the option menu lower Time.timeScale; the lose, quit and win paths set bEnd, which
 * stops most of Update, and end in EndStage, which saves the profile and shows an ad.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayManager : MonoBehaviour
{
    /// <summary>
    /// World camera; ProcessInput turns screen positions into world positions with it.
    /// </summary>
    public Camera           m_cam;
    /// <summary>
    /// UI camera; world points are passed through m_cam's viewport and back out through this camera
    /// to place UI markers and to test UI colliders.
    /// </summary>
    public Camera           m_UICam;

    /// <summary>
    /// Only the mouse path uses this. It is set on button down and cleared on button up, and while
    /// it is set each frame's mouse movement is sent as a drag.
    /// </summary>
    private bool            bPressed;
    private Vector3         m_playerPos;
    /// <summary>
    /// World position of the latest touch or click, with z forced to -1.
    /// </summary>
    private Vector3         m_ClickedPos;

    public GameObject       m_player;
    public GameObject       pet;
    /// <summary>
    /// Filled in Awake from m_player's MyPlayer component, so any call that reaches player needs
    /// Awake to have run first.
    /// </summary>
    [HideInInspector]
    public MyPlayer         player;
    public BodyPart.BODY_PART atkWhere;

    /// <summary>
    /// dicPos2d keys each fingerId to that finger's world position this frame; dicLastPos2d holds
    /// its position from the frame before, which becomes the start of a drag.
    /// </summary>
    private  Dictionary<int, Vector2> dicPos2d = new Dictionary<int, Vector2>();
    private Dictionary<int, Vector2> dicLastPos2d = new Dictionary<int, Vector2>();
    /// <summary>
    /// m_lastPos2d and m_pos2d are the previous and current points of whichever touch or mouse
    /// event is being handled; m_OriginPos2d is where the latest press began.
    /// </summary>
    private Vector2 m_lastPos2d = new Vector2();
    private Vector2 m_pos2d = new Vector2();
    private Vector2 m_OriginPos2d = new Vector2();

    // UI
    public UILabel          textScore;
    public UILabel          textDist;
    public UILabel          textTotalDist;
    public UILabel          textGold;
    public UILabel          textBonus;
    public UILabel          textNotice;
    public UILabel          textError;
    public UILabel          textCurHp;
    public UILabel          textMaxHp;
    public UISlider         sliderShield;
    public GameObject       uiArea;
    public UISprite         spriteBack;
    [HideInInspector]
    public int              nResCount = 0;
    public UISlider         HpBar;
    public UISlider         energyBar;

    /// <summary>
    /// Points added through AddScore. In endless mode Update adds the distance score to this to
    /// make the profile score.
    /// </summary>
    [HideInInspector]
    public int nScore       = 0;
    [HideInInspector]
    public int nDistScore   = 0;
    /// <summary>
    /// ProcessTouch tests taps against these bonus objects in list order, RemoveBonus takes entries
    /// out, and tutorial 7 points at the first entry.
    /// </summary>
    [HideInInspector]
    public List<BonusObj>   listBonus = new List<BonusObj>();
    /// <summary>
    /// Once set, Update returns before reading input, moving terrain or firing tutorials, and
    /// ShowNotice shows nothing.
    /// </summary>
    [HideInInspector]
    public bool             bEnd = false;

    public Transform        transSpawn;
    /// <summary>
    /// Scratch vector reused by ProcessTerrain to place the next ground piece.
    /// </summary>
    private Vector3         vBuildingCreate = new Vector3();
    public GameObject       curLand;
    /// <summary>
    /// nCurLand wraps back to 0 when it reaches 2, so only the first two entries of listLand take
    /// part in the ground cycle.
    /// </summary>
    public List<GameObject> listLand;
    private int             nCurLand;

    public GameObject       bonusHpPf;
    public Transform        transSpawnBonus;
    public float            fItvBonusMin;
    public float            fItvBonusMax;
    /// <summary>
    /// Awake sets this to a random time between fItvBonusMin and fItvBonusMax seconds after the
    /// level loads.
    /// </summary>
    private float           fNextBonusTime;

    /// <summary>
    /// Two ring pools of damage notifiers. The counters index the next one to reuse, and ShowDN
    /// chooses the pool by notifier type.
    /// </summary>
    public List<DamageNotifier>listDNotifier;
    public List<DamageNotifier>listMyDNotifier;
    private int             nCurDNCount;
    private int             nCurMyDNCount;

    [HideInInspector]
    public ChapterManager   chapterManager;

    private InterAdScene    ads;

    [HideInInspector]
    public bool             bKnight = true;

    public bool             bARUI = true;

    public UISprite         ARUI;

    public int              nSkillCost = 20;
    /// <summary>
    /// Shield position for the editor's W and S keys. It is kept apart from fSliderValue, which
    /// touch drags move.
    /// </summary>
    private float           fForEditor = 0.5f;

    [HideInInspector]
    public bool             bTutorial;
    public UILabel          textTuto;
    public GameObject       talkBox;
    public UISprite         arrowMark;
    public UISprite         pointMark;
    /// <summary>
    /// When true, Update slides pointMark back and forth between anchors 0 and 3 of listAMark;
    /// tutorial 1 sets it and EndTutorial clears it.
    /// </summary>
    private bool            bPointDrag;
    /// <summary>
    /// Anchor transforms that tutorials use to place the arrow and pointer marks; StartTutorial
    /// reads indices 0 to 4.
    /// </summary>
    public List<Transform>  listAMark;
    public GameObject       continueButton;
    public GameObject       dontTouchArea;
    public GameObject       button1;
    public GameObject       button2;
    public GameObject       button3;

    public GameObject       winPopup;
    public GameObject       endingPopup;
    /// <summary>
    /// Set one second after the ending popup opens. While it is true, any click in the editor or
    /// any touch on a device calls OnWinOk.
    /// </summary>
    private bool            bEndingShow;

    public GameObject       OptionPanel;

    public List<SfxObj>     listHitSfx;
    public List<SfxObj>     listHitArmorSfx;
    public SfxObj           GoldSfx;
    public SfxObj           GoldISfx;
    public SfxObj           StmISfx;
    public SfxObj           StrISfx;

    public GameObject       goldCoin;
    public GameObject       ItemAtk;
    public GameObject       ItemBS;
    public GameObject       ItemLS;
    /// <summary>
    /// fItemGen is the chance that CreateGoldCoin drops an item instead of a coin. The other three
    /// are relative weights for which item drops; with the defaults, 0.3 each, every item gets one
    /// third.
    /// </summary>
    public float            fItemGen = 0.3f;
    public float            fAtkGen = 0.3f;
    public float            fLSGen = 0.3f;
    public float            fBSGen = 0.3f;

    /// <summary>
    /// Sum of the three item weights, set in Awake. CreateGoldCoin draws its item roll from 0 up to
    /// this value.
    /// </summary>
    private float           fTotalGen;
    /// <summary>
    /// Ring indices for the hit sounds. They are advanced before use, so the first play uses index
    /// 1 when the list has more than one entry.
    /// </summary>
    private int             nHitIndex;
    private int             nHitArmorIndex;

    /// <summary>
    /// A tutorial queued to start once timeSinceLevelLoad reaches fTime. type picks monster or
    /// bullet, and nMonId is cast to the matching enum to build the localization key and the scene
    /// object name.
    /// </summary>
    public class BookedTuto
    {
        public float fTime;
        public Defines.ENEMY_TYPE type;
        public int   nMonId;
    }
    /// <summary>
    /// Tutorials waiting to start. Update starts at most one per frame, the first due entry in list
    /// order.
    /// </summary>
    private List<BookedTuto> listBooked = new List<BookedTuto>();
    private string strMonTuto = "MonTuto";
    private string strBulTuto = "BulTuto";

    /// <summary>
    /// Multiplier applied by AddGold. Awake adds nExtraGoldRate as a percentage; for example 25
    /// gives 1.25.
    /// </summary>
    private float fExtraGoldRate = 1.0f;

    /// <summary>
    /// Runs before the scene's first frame. It fills player, chapterManager and ads and sets
    /// g_manager, which the methods below rely on.
    /// </summary>
    void Awake()
    {
        // Frees assets no longer referenced and forces a garbage collection before play starts.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        // The scene opens on a black overlay that fades away over 2 seconds.
        FadeIn(Color.black, 2);

        // Each call turns off 2D physics contact between the two named layers, so objects on those
        // layers pass through each other and raise no collision callbacks.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"),   LayerMask.NameToLayer("Player"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"),   LayerMask.NameToLayer("Shield"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"),   LayerMask.NameToLayer("Target"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"),   LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Shield"),   LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Shield"),   LayerMask.NameToLayer("Enemy"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Broken"),   LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Weapon"),   LayerMask.NameToLayer("Broken"));

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("Bonus"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("Player"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("Shield"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("EBullet"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PBullet"),  LayerMask.NameToLayer("Weapon"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("EBullet"),  LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("EBullet"),  LayerMask.NameToLayer("EBullet"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("EBullet"),  LayerMask.NameToLayer("Weapon"));

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"),    LayerMask.NameToLayer("EBullet"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"),    LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Enemy"),    LayerMask.NameToLayer("Enemy"));

        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("Bonus"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("Broken"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("Enemy"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("Player"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("EBullet"));
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Bonus"),    LayerMask.NameToLayer("Weapon"));

        OptionPanel.SetActive(false);

        // Looked up here because AddEnergy, the gauge updates, input and tutorials all reach the
        // player through this field.
        player = m_player.GetComponent<MyPlayer>();
        chapterManager = gameObject.GetComponent<ChapterManager>();

        ads = gameObject.GetComponent<InterAdScene>();

        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;

        // Adding zero changes no totals; AddGold(0) still writes the profile's current gold into
        // the gold label.
        AddScore(0);
        AddGold(0);

        textBonus.text = Defines.MyProfile.g_data.nBonusPoint.ToString();
        // After this, other components and this class's own input code reach this manager through
        // g_manager.
        Defines.MyProfile.g_manager = this;

        fNextBonusTime = Time.timeSinceLevelLoad + Random.Range(fItvBonusMin, fItvBonusMax);

        talkBox.SetActive(false);
        winPopup.SetActive(false);
        endingPopup.SetActive(false);
        arrowMark.gameObject.SetActive(false);

        // Turns the stored percentage into a multiplier on top of 1.0.
        fExtraGoldRate += Defines.MyProfile.g_data.nExtraGoldRate*0.01f;

        // Makes sure the shown-monster list exists before any other code adds to it.
        if(Defines.MyProfile.g_data.listShowMon == null)
        {
            Defines.MyProfile.g_data.listShowMon = new List<Defines.MON_TYPE>();
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so this UI starts hidden until the
        // preference has been set to a positive value.
        if(PlayerPrefs.GetInt("ARUI") > 0)
        {
            bARUI = true; ARUI.gameObject.SetActive(true);
        }
        else
        {
            bARUI = false; ARUI.gameObject.SetActive(false);
        }

        // Cached once, so changes to the item weights after Awake do not reach CreateGoldCoin's
        // roll.
        fTotalGen = fAtkGen + fLSGen + fBSGen;

        // The score label only shows in endless mode, where Update keeps it current.
        if(!Defines.MyProfile.bEndless)
        {
            textScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the profile to storage when the application closes.
    /// </summary>
    void OnApplicationQuit()
    {
        Defines.MyProfile.Save();
    }

    public void CheckGameOver()
    {
    }

    /// <summary>
    /// Shows the lose message, marks the stage ended and then leaves through EndStage three seconds
    /// later.
    /// </summary>
    public void Lost()
    {
        ShowError(Localization.Get("LOSE"));
        bEnd = true;

        // Outside endless mode, raises the stored last chapter to the current one if the current
        // one is higher; it never lowers it.
        if(chapterManager.nCurChapter > Defines.MyProfile.g_data.nLastChapter && !Defines.MyProfile.bEndless)
        {
            Defines.MyProfile.g_data.nLastChapter = chapterManager.nCurChapter;
        }

        // Invoke counts scaled time, so the three-second wait matches the fade only while
        // Time.timeScale is 1.
        FadeOut(Color.black, 3);
        Invoke("EndStage", 3);
    }

    /// <summary>
    /// Reached from OnWinOk. It fades out, calls g_data.Init at once, and runs EndStage three
    /// seconds later, so the save in EndStage stores the data as Init left it.
    /// </summary>
    public void Win()
    {
        FadeOut(Color.black, 3);
        Invoke("EndStage", 3);

        Defines.MyProfile.g_data.Init();
    }

    /// <summary>
    /// Shared exit for losing, winning and quitting. It records progress, restores normal time and
    /// shows an ad.
    /// </summary>
    public void EndStage()
    {
        // Progress is the share of total distance covered, passed through ToHalfAdjust with 3,
        // then times 100. For example, if ToHalfAdjust returns 0.457, fPer is 45.7, and it is
        // stored only if it beats the saved value.
        float fPer = Defines.MyProfile.ToHalfAdjust(chapterManager.distX/chapterManager.fTotalDist, 3)*100f;
        if(fPer > Defines.MyProfile.g_data.fProgress)
        {
            Defines.MyProfile.g_data.fProgress = fPer;
        }

        // Resets the time scale in case a pause or the menu left it lowered.
        Time.timeScale = 1.0f;
        Defines.MyProfile.Save();
        ads.ShowAd();
    }

    public void AddScore(int score)
    {
        nScore += score;
    }

    /// <summary>
    /// Adds to the player's stamina, keeps it between 0 and the maximum, and redraws the bar as a
    /// fraction. With a maximum of 100, 95 plus 10 stops at 100 and the bar shows 1.
    /// </summary>
    public void AddEnergy(float amount)
    {
        player.fCurStamina += amount;

        if(player.fCurStamina > player.fMaxStamina)
            player.fCurStamina = player.fMaxStamina;
        else if(player.fCurStamina < 0)
            player.fCurStamina = 0;

        energyBar.value = player.fCurStamina/player.fMaxStamina;
    }

    /// <summary>
    /// The label shows the raw float HP; the bar shows current over maximum.
    /// </summary>
    public void UpdateHpGauge()
    {
        textCurHp.text = player.fCurHp.ToString();
        HpBar.value = player.fCurHp/player.fMaxHp;
    }

    public void UpdateEnergyGauge()
    {
        energyBar.value = player.fCurStamina/player.fMaxStamina;
    }

    public void DoDmg(float fDmg)
    {
        player.ApplyDmg(fDmg, true);
    }

    /// <summary>
    /// Puts text on the notice label at full opacity and fades it to 0 over 2.5 seconds.
    /// </summary>
    public void ShowNotice(string str)
    {
        // Notices are dropped once the stage has ended; ShowError has no such check.
        if(bEnd)
            return;
        
        textNotice.gameObject.SetActive(true);
        textNotice.text = str;
        textNotice.alpha = 1;
        TweenAlpha.Begin(textNotice.gameObject, 2.5f, 0);
    }

    /// <summary>
    /// Same fade as ShowNotice but over 3 seconds, and it still shows after bEnd is set.
    /// </summary>
    public void ShowError(string str)
    {
        textError.gameObject.SetActive(true);
        textError.text = str;
        textError.alpha = 1;
        TweenAlpha.Begin(textError.gameObject, 3f, 0);
    }

    /// <summary>
    /// Casts a ray straight down from one unit above vPos, for up to 20 units, against the Ground
    /// and Mountable layers.
    /// </summary>
    public float GetGroundY(Vector3 vPos)
    {
        RaycastHit2D hit = Physics2D.Raycast(vPos + Vector3.up, -Vector2.up, 20.0f, LayerMask.GetMask("Ground")|LayerMask.GetMask("Mountable"));

        if (hit)
        {
            return hit.point.y;
        }
        // With no hit in range the result is 0, the same as ground lying at height 0.
        return 0.0f;
    }

    /// <summary>
    /// Same ray as GetGroundY, but it returns the whole hit point.
    /// </summary>
    public Vector3 GetGroundPos(Vector3 vPos)
    {
        RaycastHit2D hit = Physics2D.Raycast(vPos + Vector3.up, -Vector2.up, 20.0f, LayerMask.GetMask("Ground")|LayerMask.GetMask("Mountable"));

        if (hit)
        {
            return hit.point;
        }
        // A miss returns the origin.
        return Vector2.zero;
    }

    /// <summary>
    /// vHit is a world point from m_cam. The first bonus in listBonus whose collider holds the
    /// point gets Touch, and the search stops there, so at most one bonus reacts per call.
    /// </summary>
    private void ProcessTouch(Vector2 vHit, int nTouchID)
    {
        Vector2 vPoint = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vHit));

        foreach (BonusObj obj in listBonus)
        {
            if (obj.gameObject.collider2D.OverlapPoint(vHit))
            {
                obj.Touch(vHit);
                break;
            }
        }
    }

    /// <summary>
    /// Moves the shield with vertical drags. The end point is taken into UI camera space only to
    /// test it against dontTouchArea, and drags ending inside that area are ignored.
    /// </summary>
    private void ProcessDrag(Vector2 vLast, Vector2 vEnd, int nTouchID)
    {
        Vector3 vPoint = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vEnd));

        if(!dontTouchArea.collider2D.OverlapPoint(vPoint))
        {
            // Only vertical motion counts. It is scaled by 0.45 and kept within 0 to 1; from 0.5,
            // a drag 1 world unit upward gives 0.95.
            float fVal = vEnd.y - vLast.y;
            fVal *= 0.45f;
            fSliderValue += fVal;
            if(fSliderValue < 0f)
                fSliderValue = 0f;
            else if(fSliderValue > 1f)
                fSliderValue = 1f;

            player.SlideShield(fSliderValue);
        }
    }

    /// <summary>
    /// Shield position shared by all fingers; it starts in the middle.
    /// </summary>
    private float fSliderValue = 0.5f;

    private void DragEnd(Vector2 vLast, Vector2 vEnd, int nTouchID)
    {
        Vector2 vPoint = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vEnd));
    }

    /// <summary>
    /// Scales the amount by fExtraGoldRate and cuts the fraction toward zero: 10 at a rate of 1.25
    /// gives 12. The profile total and the label both change, and the scaled amount is returned.
    /// </summary>
    public int AddGold(int nAdd)
    {
        int nReward = (int)(nAdd * fExtraGoldRate);
        Defines.MyProfile.g_data.nGold += nReward;
        textGold.text = Defines.MyProfile.g_data.nGold.ToString();
        return nReward;
    }

    /// <summary>
    /// Per-frame loop. The ending-popup input and Escape are handled before the bEnd check because
    /// the ending popup only appears after bEnd is set.
    /// </summary>
    void Update()
    {
        if(bEndingShow)
        {
            if (Application.isEditor)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    OnWinOk();
                }
            }
            else
            {
                if(Input.touchCount > 0)
                {
                    OnWinOk();
                }
            }
        }

        // Escape opens or closes the option menu even after the stage has ended.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnMenu();
        }

        if(bEnd)
            return;

        // The cast takes effect before the multiply, so fractional distance is dropped: distX 12.7
        // gives 1200 distance points.
        if(Defines.MyProfile.bEndless)
        {
            nDistScore = (int)chapterManager.distX*100;
            Defines.MyProfile.nScore = nDistScore + nScore;
            textScore.text = Defines.MyProfile.nScore.ToString();
        }

        CheckGameOver();

        // Input comes before terrain, so a shield slide from this frame's touch is applied before
        // ground pieces move.
        ProcessInput();

        ProcessTerrain();

        // Editor-only test keys. Holding W or S moves fForEditor by 0.06 per frame. Because of the
        // else-if chain only one key acts per frame, and W wins over the rest.
        if(Application.isEditor)
        {
            if(Input.GetKey(KeyCode.W))
            {
                fForEditor += 0.06f;
                if(fForEditor > 1f)
                    fForEditor = 1f;

                player.SlideShield(fForEditor);
            }
            else if(Input.GetKey(KeyCode.S))
            {
                fForEditor -= 0.06f;
                if(fForEditor < 0f)
                    fForEditor = 0f;

                player.SlideShield(fForEditor);
            }
            else if(Input.GetKeyUp(KeyCode.Keypad8))
            {
                player.OnAtkUp();
            }
            else if(Input.GetKeyUp(KeyCode.Keypad5))
            {
                player.OnAtkMid();
            }
            else if(Input.GetKeyUp(KeyCode.Keypad2))
            {
                player.OnAtkLow();
            }
            else if(Input.GetKeyUp(KeyCode.Keypad0))
            {
                player.AddStamina(100);
            }
        }

        // The first due entry in list order is started, then removed. It is removed even when
        // StartTutorial finds no text for it and shows nothing.
        if(listBooked.Count > 0)
        {
            BookedTuto tmp = null;
            foreach(BookedTuto info in listBooked)
            {
                if(info.fTime <= Time.timeSinceLevelLoad)
                {
                    tmp = info;
                    break;
                }
            }
            if(tmp != null)
            {
                StartTutorial(tmp);
                listBooked.Remove(tmp);
                tmp = null;
            }
        }

        // Mathf.PingPong on real time cycles 0 to 0.5 and back. The sprite swaps only near the two
        // ends and keeps its last name in between, so it blinks even while time is scaled down by
        // a pause.
        if(arrowMark.gameObject.activeInHierarchy)
        {
            float fPingPong = Mathf.PingPong(Time.realtimeSinceStartup, 0.5f);
            if(fPingPong > 0.49f)
            {
                arrowMark.spriteName = "Arrow_001";
            }
            else if(fPingPong < 0.09f)
            {
                arrowMark.spriteName = "Arrow_002";
            }
        }
        if(pointMark.gameObject.activeInHierarchy)
        {
            // Slides the pointer from anchor 0 to anchor 3 and back, one second each way, in real
            // time.
            if(bPointDrag)
            {
                pointMark.gameObject.transform.position = 
                    Vector3.Lerp(listAMark[0].position, listAMark[3].position, Mathf.PingPong(Time.realtimeSinceStartup, 1));
            }

            float fPingPong = Mathf.PingPong(Time.realtimeSinceStartup, 0.5f);
            if(fPingPong > 0.49f)
            {
                pointMark.spriteName = "Point_001";
            }
            else if(fPingPong < 0.09f)
            {
                pointMark.spriteName = "Point_002";
            }
        }
    }

    public void ShowDist(string strDist)
    {
        textDist.text = strDist;
    }

    public void RemoveBonus(BonusObj obj)
    {
        listBonus.Remove(obj);
    }

    /// <summary>
    /// Builds world positions from touches or the mouse and sends them out as taps, drags or drag
    /// ends.
    /// </summary>
    private void ProcessInput()
    {
        // Only the Windows editor takes the mouse path; every other platform, other editors
        // included, reads touches.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    m_ClickedPos = m_cam.ScreenToWorldPoint(touch.position);
                    m_ClickedPos.z = -1f;

                    m_pos2d = m_ClickedPos;

                    // Before the finger's entry is replaced, its old position is copied into
                    // dicLastPos2d and m_lastPos2d. For a finger seen for the first time,
                    // m_lastPos2d is left as it was.
                    if (dicPos2d.ContainsKey(touch.fingerId))
                    {
                        if (dicLastPos2d.ContainsKey(touch.fingerId))
                            dicLastPos2d.Remove(touch.fingerId);

                        dicPos2d.TryGetValue(touch.fingerId, out m_lastPos2d);
                        dicLastPos2d.Add(touch.fingerId, m_lastPos2d);
                    }

                    // Clears the old entry so Add below does not throw on a key that is already
                    // present.
                    if (dicPos2d.ContainsKey(touch.fingerId))
                    {
                        if (dicPos2d.ContainsKey(touch.fingerId))
                            dicPos2d.Remove(touch.fingerId);
                    }

                    dicPos2d.Add(touch.fingerId, m_pos2d);

                    // Began and Stationary both count as taps, so a finger held still calls
                    // ProcessTouch every frame.
                    if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Stationary)
                    {
                        m_OriginPos2d = m_pos2d;
                        ProcessTouch(m_pos2d, touch.fingerId);
                    }
                    else if (touch.phase == TouchPhase.Moved)
                    {
                        // Drags run from the finger's previous-frame position to its current one.
                        ProcessDrag(m_lastPos2d, m_pos2d, touch.fingerId);
                    }
                    else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        DragEnd(m_lastPos2d, m_pos2d, touch.fingerId);
                    }
                }
            }
        }
        else
        {
            // A mouse press resets the last point to zero and taps. A release ends the drag. While
            // the button is held, each frame drags from the previous point to the new one.
            if (Input.GetMouseButtonDown(0))
            {
                m_lastPos2d.x = 0;
                m_lastPos2d.y = 0;

                m_ClickedPos = m_cam.ScreenToWorldPoint(Input.mousePosition);
                m_ClickedPos.z = -1f;

                m_pos2d.x = m_ClickedPos.x;
                m_pos2d.y = m_ClickedPos.y;

                bPressed = true;
                m_OriginPos2d = m_pos2d;

                ProcessTouch(m_pos2d, 0);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // The release point is measured again, so DragEnd gets the final mouse position.
                m_lastPos2d.x = m_pos2d.x;
                m_lastPos2d.y = m_pos2d.y;

                m_ClickedPos = m_cam.ScreenToWorldPoint(Input.mousePosition);
                m_ClickedPos.z = -1f;

                m_pos2d.x = m_ClickedPos.x;
                m_pos2d.y = m_ClickedPos.y;

                bPressed = false;

                DragEnd(m_lastPos2d, m_pos2d, 0);
            }
            else if (bPressed)
            {
                m_lastPos2d.x = m_pos2d.x;
                m_lastPos2d.y = m_pos2d.y;

                m_ClickedPos = m_cam.ScreenToWorldPoint(Input.mousePosition);
                m_ClickedPos.z = -1f;

                m_pos2d.x = m_ClickedPos.x;
                m_pos2d.y = m_ClickedPos.y;

                ProcessDrag(m_lastPos2d, m_pos2d, 0);
            }
        }
    }

    /// <summary>
    /// Leapfrogs two ground pieces. Once the player passes the current piece's x, the other piece
    /// is moved 40.75 units to its right at the same height, with z -1, and becomes the current
    /// piece.
    /// </summary>
    private void ProcessTerrain()
    {
        if (curLand.transform.position.x < m_player.transform.position.x)
        {
            vBuildingCreate.x = curLand.transform.position.x + 40.75f;
            vBuildingCreate.y = curLand.transform.position.y;
            vBuildingCreate.z = -1.0f;

            // Alternates between indices 0 and 1.
            nCurLand++;
            if (nCurLand >= 2)
                nCurLand = 0;
            
            curLand = listLand[nCurLand];
            curLand.transform.position = vBuildingCreate;
            curLand.SetActive(true);
        }
    }

    /// <summary>
    /// The upward and bounce types use the listMyDNotifier pool and every other type uses
    /// listDNotifier. Each pool is a ring, so with N notifiers the call after the Nth reuses the
    /// first, even if it is still showing.
    /// </summary>
    public void ShowDN(Vector2 vPos, float fDmg, Defines.NotifierType nType, Defines.NotifierCate nCate, bool bHighlight = false)
    {
        switch (nType)
        {
            case Defines.NotifierType.Type_upward:
            case Defines.NotifierType.Type_bounceL:
            case Defines.NotifierType.Type_bounceLG:
                listMyDNotifier[nCurMyDNCount].Begin(vPos, fDmg, nType, nCate, bHighlight);
                nCurMyDNCount++;
                if (listMyDNotifier.Count <= nCurMyDNCount)
                    nCurMyDNCount = 0;
                break;
            default:
                listDNotifier[nCurDNCount].Begin(vPos, fDmg, nType, nCate, bHighlight);
                nCurDNCount++;
                if (listDNotifier.Count <= nCurDNCount)
                    nCurDNCount = 0;
                break;
        }
    }

    /// <summary>
    /// Routes exactly like the numeric overload but passes text to the notifier.
    /// </summary>
    public void ShowDN(Vector2 vPos, string str, Defines.NotifierType nType, Defines.NotifierCate nCate, bool bHighlight = false)
    {
        switch (nType)
        {
            case Defines.NotifierType.Type_upward:
            case Defines.NotifierType.Type_bounceL:
            case Defines.NotifierType.Type_bounceLG:
                listMyDNotifier[nCurMyDNCount].Begin(vPos, str, nType, nCate, bHighlight);
                nCurMyDNCount++;
                if (listMyDNotifier.Count <= nCurMyDNCount)
                    nCurMyDNCount = 0;
                break;
            default:
                listDNotifier[nCurDNCount].Begin(vPos, str, nType, nCate, bHighlight);
                nCurDNCount++;
                if (listDNotifier.Count <= nCurDNCount)
                    nCurDNCount = 0;
                break;
        }
    }

    /// <summary>
    /// Fits both cameras to a 1.6 aspect ratio. Narrower screens get bands above and below, wider
    /// ones bands at the sides. Both cameras get the same rect so the UI stays over the scene.
    /// </summary>
    private void ChangeAspect()
    {
        float desiredRatio = 1.6f; // the aspect ratio could be different for your purpose
        float windowaspect = (float)Screen.width / Screen.height;
        // For 1024 by 768, 1.333 divided by 1.6 gives 0.833, so the view is 0.833 high and starts
        // at y 0.083.
        float scaleheight = windowaspect / desiredRatio;

        if (scaleheight < 1.0f)
        {
            Rect rect = m_cam.camera.rect;
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;
            
            m_cam.camera.rect = rect;

            rect = m_UICam.camera.rect;
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            m_UICam.camera.rect = rect;
        }
        else // add pillarbox
        {
            // For 1920 by 1080, scaleheight is 1.111, so the width is 0.9 and the view starts at x
            // 0.05.
            float scalewidth = 1.0f / scaleheight;

            Rect rect = m_cam.camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            
            m_cam.camera.rect = rect;

            rect = m_UICam.camera.rect;
            
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            m_UICam.camera.rect = rect;
        }
    }

#region [ Tutorial ]
    /// <summary>
    /// Toggles the option panel. Opening stops time completely with a scale of 0 and sets
    /// bTutorial.
    /// </summary>
    public void OnMenu()
    {
        if(OptionPanel.activeInHierarchy)
        {
            // A tutorial left showing goes on paused.
            bTutorial = talkBox.activeSelf;
            Pause(bTutorial);

            OptionPanel.SetActive(false);
        }
        else
        {
            // A scale of 0 stops scaled-time Invoke delays as well, unlike the 0.001 used by
            // Pause.
            Time.timeScale = 0;
            bTutorial = true;

            OptionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Records the furthest chapter the same way Lost does, then calls EndStage at once with no
    /// fade or delay.
    /// </summary>
    public void OnQuit()
    {
        bEnd = true;

        if(chapterManager.nCurChapter > Defines.MyProfile.g_data.nLastChapter && !Defines.MyProfile.bEndless)
        {
            Defines.MyProfile.g_data.nLastChapter = chapterManager.nCurChapter;
        }

        EndStage();
    }

    /// <summary>
    /// Closes the option panel the same way OnMenu's closing branch does.
    /// </summary>
    public void OnClose()
    {
        bTutorial = talkBox.activeSelf;
        Pause(bTutorial);

        OptionPanel.SetActive(false);
    }

    /// <summary>
    /// Pausing slows time to 0.001 instead of 0, so Invoke delays in scaled time still run out;
    /// resuming sets it back to 1.
    /// </summary>
    public void Pause(bool bPause)
    {
        if(bPause)
        {
            Time.timeScale = 0.001f;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// fTime is compared with Time.timeSinceLevelLoad, so it is an absolute time in the scene, not
    /// a delay from this call.
    /// </summary>
    public void BookTutorial(float fTime, Defines.ENEMY_TYPE type, int nId)
    {
        BookedTuto info = new BookedTuto();
        info.fTime = fTime;
        info.type = type;
        info.nMonId = nId;

        listBooked.Add(info);
    }

    /// <summary>
    /// Shows one of the numbered tutorials, places the markers that id needs, and pauses. An id
    /// with no case still opens the talk box and pauses, with the old text left in place.
    /// </summary>
    public void StartTutorial(int nId)
    {
        // In the editor, tutorials show only when chapterManager.bTutorialShow is set; on devices
        // this check does not apply.
        if(!chapterManager.bTutorialShow && Application.isEditor)
            return;

        bTutorial = true;
        talkBox.SetActive(true);

        switch (nId)
        {
            case 0 :
                textTuto.text = Localization.Get("TUTO0");
                break;
            case 1 :
                textTuto.text = Localization.Get("TUTO1");

                pointMark.gameObject.transform.position = listAMark[0].position;
                pointMark.gameObject.transform.rotation = listAMark[0].rotation;
                pointMark.gameObject.SetActive(true);
                bPointDrag = true;
                break;
            case 2 :
                textTuto.text = Localization.Get("TUTO2");
                pointMark.gameObject.transform.position = listAMark[1].position;
                pointMark.gameObject.transform.rotation = listAMark[1].rotation;
                pointMark.gameObject.SetActive(true);
                break;
            case 3 :
                textTuto.text = Localization.Get("TUTO3");
                pointMark.gameObject.transform.position = listAMark[1].position;
                pointMark.gameObject.transform.rotation = listAMark[1].rotation;
                pointMark.gameObject.SetActive(true);
                arrowMark.gameObject.transform.position = listAMark[2].position;
                arrowMark.gameObject.transform.rotation = listAMark[2].rotation;
                arrowMark.gameObject.SetActive(true);
                break;
            case 4 :
                textTuto.text = Localization.Get("TUTO4");
                arrowMark.gameObject.transform.position = listAMark[2].position;
                arrowMark.gameObject.transform.rotation = listAMark[2].rotation;
                arrowMark.gameObject.SetActive(true);
                break;
            case 5 :
                textTuto.text = Localization.Get("TUTO5");
                break;
            case 6 :
                textTuto.text = Localization.Get("TUTO6");
                break;
            case 7 :
                textTuto.text = Localization.Get("TUTO7");
                // The pointer goes over the first bonus, taken into UI space, only if a bonus
                // exists; otherwise only the text shows.
                if(listBonus.Count > 0)
                {
                    pointMark.gameObject.transform.position = Defines.MyProfile.g_manager.m_UICam
                        .ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(listBonus[0].transform.position));
                    pointMark.gameObject.transform.rotation = listAMark[1].rotation;
                    pointMark.gameObject.SetActive(true);
                }
                break;
            case 8 :
                textTuto.text = Localization.Get("TUTO8");
                break;
            case 9 :
                textTuto.text = Localization.Get("TUTO9");
                arrowMark.gameObject.transform.position = listAMark[4].position;
                arrowMark.gameObject.transform.rotation = listAMark[4].rotation;
                arrowMark.gameObject.SetActive(true);
                break;
            case 10 :
                textTuto.text = Localization.Get("TUTO10");
                break;
            case 11 :
                textTuto.text = Localization.Get("TUTO11");
                break;
        }

        continueButton.SetActive(false);
        // This is set before Pause(true) drops time to 0.001, so 0.0012 scaled seconds works out
        // to about 1.2 real seconds before the continue button appears.
        Invoke("OnShowButton", 0.0012f);
        Pause(true);
    }

    /// <summary>
    /// Builds a localization key from the monster or bullet prefix plus the id, for example the
    /// prefix followed by 3. It shows that text and points the arrow at the matching enemy, if one
    /// is found.
    /// </summary>
    public void StartTutorial(BookedTuto info)
    {
        if(!chapterManager.bTutorialShow && Application.isEditor)
            return;

        string str = null;
        string tmpName = null;
        GameObject go = null;

        if(info.type == Defines.ENEMY_TYPE.MONSTER)
        {
            str = strMonTuto + info.nMonId.ToString();
            // Unity adds "(Clone)" to instantiated objects, so this is the scene name of a spawned
            // prefab named after the enum value.
            tmpName = ((Defines.MON_TYPE)info.nMonId).ToString()+"(Clone)";
        }
        else
        {
            str = strBulTuto + info.nMonId.ToString();
            tmpName = ((Defines.BULLET_TYPE)info.nMonId).ToString()+"(Clone)";
        }

        textTuto.text = Localization.Get(str);

        // A result equal to the key is taken to mean there is no tutorial text. The method returns
        // before opening the talk box or pausing, though the label already holds the key.
        if(textTuto.text == str)
        {
            return;
        }

        bTutorial = true;
        talkBox.SetActive(true);

        // GameObject.Find returns only an active object with this exact name, and the first match
        // is used. It must carry an Enemy component, whose m_barPos anchors the arrow.
        go = GameObject.Find(tmpName);
        if(go)
        {
            arrowMark.gameObject.transform.position = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(
                Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(go.GetComponent<Enemy>().m_barPos));
            arrowMark.gameObject.transform.rotation = go.transform.rotation;
            arrowMark.gameObject.SetActive(true);
        }

        // Uses the same delayed continue button and pause as the numbered tutorials.
        continueButton.SetActive(false);
        Invoke("OnShowButton", 0.0012f);
        Pause(true);
    }

    /// <summary>
    /// Called through Invoke from both StartTutorial overloads.
    /// </summary>
    private void OnShowButton()
    {
        continueButton.SetActive(true);
    }

    /// <summary>
    /// Hides every tutorial element, stops the pointer slide and returns time to normal speed.
    /// </summary>
    public void EndTutorial()
    {
        bTutorial = false;
        talkBox.SetActive(false);
        arrowMark.gameObject.SetActive(false);
        pointMark.gameObject.SetActive(false);
        Pause(false);
        bPointDrag = false;
    }
#endregion

#region [ Effect ] 
    /// <summary>
    /// Fades the full-screen overlay from clear to opaque in the given colour.
    /// </summary>
    public void FadeOut(Color color, float fDuration)
    {
        spriteBack.color = color;
        spriteBack.alpha = 0;

        TweenAlpha.Begin(spriteBack.gameObject, fDuration, 1);
    }

    /// <summary>
    /// Starts the overlay opaque and fades it to clear.
    /// </summary>
    public void FadeIn(Color color, float fDuration)
    {
        spriteBack.color = color;
        spriteBack.alpha = 1;

        TweenAlpha.Begin(spriteBack.gameObject, fDuration, 0);
    }

    /// <summary>
    /// A white flash lasting 0.1 seconds on the same overlay, so it cuts short any fade in
    /// progress.
    /// </summary>
    public void CriticalIn()
    {
        spriteBack.color = Color.white;
        spriteBack.alpha = 1;

        TweenAlpha.Begin(spriteBack.gameObject, 0.1f, 0);
    }
#endregion

#region [ Win ]
    /// <summary>
    /// Starts the clear sequence: a notice and sound, the player set to bNeverDie, the camera no
    /// longer following, and the popup three seconds later.
    /// </summary>
    public void OnWin()
    {
        ShowNotice(Localization.Get("CLEAR"));
        Defines.MyProfile.gSoundManager.PlaySound(13);
        player.bNeverDie = true;
        m_cam.gameObject.GetComponent<FollowCam>().bFollow = false;
        Invoke("OpenWinPop", 3);
    }

    /// <summary>
    /// Ends play and chooses a popup by the clear count before it is increased. Counts 0, 1 and 2
    /// give a bonus point and the win popup; a count of 3 or more opens the ending popup.
    /// </summary>
    public void OpenWinPop()
    {
        bEnd = true;
        Defines.MyProfile.fSpeed = 0f;
        if(Defines.MyProfile.g_data.nClearCount < 3)
        {
            Defines.MyProfile.g_data.nBonusPoint += 1;
            textBonus.text = Defines.MyProfile.g_data.nBonusPoint.ToString();
            winPopup.SetActive(true);
        }
        else
        {
            // Screen input is ignored for one second, then bEndingShow lets any click or touch
            // continue to Win.
            endingPopup.SetActive(true);
            Invoke("OnEndReady", 1);
        }
        // Counted after the check, so the fourth clear is the first one to reach the ending popup.
        Defines.MyProfile.g_data.nClearCount++;
        Defines.MyProfile.Save();
    }

    public void OnEndReady()
    {
        bEndingShow = true;
    }

    /// <summary>
    /// Clears the ending-input flag first so Update does not call Win again on later frames.
    /// </summary>
    public void OnWinOk()
    {
        bEndingShow = false;
        Win();
    }
#endregion

    /// <summary>
    /// Moves the next hit sound in the ring to vPos and plays it, reusing sources in turn.
    /// </summary>
    public void PlayHitSfx(Vector3 vPos)
    {
        nHitIndex++;
        if(nHitIndex >= listHitSfx.Count) 
            nHitIndex = 0;
    
        listHitSfx[nHitIndex].transform.position = vPos;
        listHitSfx[nHitIndex].Play();
    }

    /// <summary>
    /// Same ring as PlayHitSfx, over the armor-hit sounds.
    /// </summary>
    public void PlayHitArmorSfx(Vector3 vPos)
    {
        nHitArmorIndex++;
        if(nHitArmorIndex >= listHitArmorSfx.Count) 
            nHitArmorIndex = 0;
    
        listHitArmorSfx[nHitArmorIndex].transform.position = vPos;
        listHitArmorSfx[nHitArmorIndex].Play();
    }

    /// <summary>
    /// Forces z to -3, then plays the sound for the bonus type; types with no case play nothing.
    /// </summary>
    public void PlaySfx(Defines.BONUS_TYPE type, Vector3 vPos)
    {
        vPos.z = -3;
        switch (type)
        {
            case Defines.BONUS_TYPE.GOLD :
                GoldISfx.transform.position = vPos;
                GoldISfx.Play();
                break;
            case Defines.BONUS_TYPE.GOLD_COIN :
                GoldSfx.transform.position = vPos;
                GoldSfx.Play();
                break;
            // HP and POWER share the same sound.
            case Defines.BONUS_TYPE.HP :
            case Defines.BONUS_TYPE.POWER :
                StrISfx.transform.position = vPos;
                StrISfx.Play();
                break;
            case Defines.BONUS_TYPE.STM :
                StmISfx.transform.position = vPos;
                StmISfx.Play();
                break;
        }
    }

    /// <summary>
    /// Drops a coin, or instead an item chosen by weight. bRight picks the pop direction.
    /// </summary>
    public void CreateGoldCoin(Vector3 vPos, int nGold, bool bRight)
    {
        bool bCoin = true;
        // A coin is certain while the player has any buff, in endless mode, or in chapter 0;
        // otherwise an item replaces the coin with chance fItemGen.
        if(Defines.MyProfile.g_manager.player.listBuff.Count > 0 || Defines.MyProfile.bEndless || chapterManager.nCurChapter == 0)
            bCoin = true;
        else if(fItemGen > Random.Range(0f, 1f))
            bCoin = false;

        if(bCoin)
        {
            if(!Defines.MyProfile.g_data.bTuto10)
            {
                Invoke("TutoCoin", 1f);
                Defines.MyProfile.g_data.bTuto10 = true;
            }

            GameObject tmp = (GameObject)GameObject.Instantiate(goldCoin, vPos, transform.rotation);
            GoldBonus bonus = tmp.GetComponent<GoldBonus>();
            bonus.nGold = nGold;
            if(bRight)
                bonus.PopRight();
            else
                bonus.Pop();
        }
        else
        {
            // The roll falls in 0 to fTotalGen. Up to fAtkGen gives ItemAtk, up to fAtkGen plus
            // fLSGen gives ItemLS, and above that ItemBS. With the defaults a roll of 0.5 gives
            // ItemLS.
            float rand = Random.Range(0f, fTotalGen);
            if(rand <=fAtkGen)
            {
                PopItem(vPos, ItemAtk, bRight);
            }
            else if(rand > fAtkGen && rand <= fAtkGen+fLSGen)
            {
                PopItem(vPos, ItemLS, bRight);
            }
            else
            {
                PopItem(vPos, ItemBS, bRight);
            }
        }
    }

    /// <summary>
    /// The first item ever dropped books the item tutorial one second later. The flag is set at
    /// once, so later drops do not book it again.
    /// </summary>
    private void PopItem(Vector3 vPos, GameObject item, bool bRight)
    {
        if(!Defines.MyProfile.g_data.bTuto11)
        {
            Invoke("TutoItem", 1f);
            Defines.MyProfile.g_data.bTuto11 = true;
        }

        GameObject tmp = (GameObject)GameObject.Instantiate(item, vPos, transform.rotation);
        BonusObj bonus = tmp.GetComponent<BonusObj>();
        if(bRight)
            bonus.PopRight();
        else
            bonus.Pop();
    }

    /// <summary>
    /// Target of the one-second Invoke in CreateGoldCoin; shows tutorial 10.
    /// </summary>
    private void TutoCoin()
    {
        Defines.MyProfile.g_manager.StartTutorial(10);
    }

    /// <summary>
    /// Target of the one-second Invoke in PopItem; shows tutorial 11.
    /// </summary>
    private void TutoItem()
    {
        Defines.MyProfile.g_manager.StartTutorial(11);
    }
}
