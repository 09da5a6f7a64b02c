// The host's scene 2: the stage. PlayManager, ChapterManager, InterAdScene and SoundManager on one
// object; the game camera (FollowCam) and the UI camera; the hero (arm, shield, sword, target finder,
// caution, sphere, buff effects) with its pet; two ground pieces and the sky; the HUD and its buttons;
// the prefabs (enemies, projectiles, items) under an inactive container; the chapter tables.
// The layout follows the scripts' numbers: the hero's pivot is at y 9 on ground whose top is y 8,
// so thrown items (9 - 0.6 ... 9 + 1.7) and flying enemies (y 9.2-11.1) meet its body (y 8-10.8).
// The camera sits FollowCam.deltaX 12 ahead and 3 above; orthographicSize 8 gives a half width of
// 12.8, so what is more than 13 from the camera (where Enemy and Bullet drop things) is off screen
// and enemies spawning 24 ahead of the hero come in at the right edge. Colliders that are parts of
// a bigger thing (enemy parts, weapon, shield, sword, target finder, pet) have a kinematic body of
// their own, so their contacts reach their own scripts only. The UI sits apart at y -1000.
using System;
using System.Collections.Generic;
using Defines;
using SmoothMoves;
using UnityEngine;

public static partial class Host
{
	const float fHeroY = 9f;
	static GameObject s_goPrefabs;
	static readonly Dictionary<string, GameObject> s_dicPf = new Dictionary<string, GameObject>();

	/// <summary>A box collider (size, offset) on go, which gets the tag and layer.</summary>
	static BoxCollider2D Box(GameObject go, float w, float h, float x, float y, bool bTrigger, string strTag, string strLayer)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.offset = new Vector2(x, y);
		box.isTrigger = bTrigger;
		go.tag = strTag;
		go.layer = LayerMask.NameToLayer(strLayer);
		return box;
	}
	static Rigidbody2D Body(GameObject go, bool bKinematic, float fGravity)
	{
		Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
		rb.isKinematic = bKinematic;
		rb.gravityScale = fGravity;
		return rb;
	}
	static GameObject At(GameObject go, float x, float y)
	{
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}
	/// <summary>Scene 2: the stage.</summary>
	static partial void BuildStage()
	{
		s_dicPf.Clear();
		s_goPrefabs = Obj("Prefabs", null);
		s_goPrefabs.SetActive(false);

		// SoundManager first, so it is registered before anything plays.
		GameObject goMgr = Obj("PlayManager", null, typeof(SoundManager), typeof(PlayManager), typeof(ChapterManager), typeof(InterAdScene));
		PlayManager pm = goMgr.GetComponent<PlayManager>();
		ChapterManager cm = goMgr.GetComponent<ChapterManager>();
		SoundManager sound = goMgr.GetComponent<SoundManager>();
		sound.bgm = Add<AudioSource>("bgm", goMgr);
		sound.bgm.clip = Clip("stage music");
		sound.bgm.loop = true;
		sound.loopSwing = Add<AudioSource>("loopSwing", goMgr);
		sound.loopSwing.clip = Clip("swing");
		// Slots 0-5 are the stage's own (shield and hits), the rest as in the menu.
		string[] arrStageSound = { "arrow stuck", "arrow knocked", "clang", "clang 2", "dagger bounce", "enemy hit" };
		sound.arrSound = new SoundObj[s_arrMenuSound.Length];
		for (int i = 0; i < s_arrMenuSound.Length; i++) sound.arrSound[i] = Sound(i < arrStageSound.Length ? arrStageSound[i] : s_arrMenuSound[i]);

		// The UI: its camera, the HUD, the tutorial box, the popups and the pause panel.
		GameObject ui = Obj("UI Root", null);
		ui.transform.position = new Vector3(0, -1000, 0);
		pm.m_UICam = Add<Camera>("UICam", ui);
		pm.m_UICam.orthographicSize = 1f;
		Obj("HpPanel", ui);	// each enemy's HP bar and level label, and each bomb's countdown, go here
		pm.textScore = Label("textScore", ui, "0");
		pm.textDist = Label("textDist", ui, "0");
		pm.textTotalDist = Label("textTotalDist", ui, "0");
		pm.textGold = Label("textGold", ui, "0");
		pm.textBonus = Label("textBonus", ui, "0");
		pm.textCurHp = Label("textCurHp", ui, "");
		pm.textMaxHp = Label("textMaxHp", ui, "");
		cm.textChNum = Label("textChNum", ui, "");
		pm.HpBar = Add<UISlider>("HpBar", ui);
		pm.energyBar = Add<UISlider>("energyBar", ui);
		pm.energyBar.value = 0f;
		pm.ARUI = Sprite("ARUI", ui, "ARUI");
		pm.dontTouchArea = At(Obj("dontTouchArea", ui), 0.8f, 0f);
		Box(pm.dontTouchArea, 1.6f, 2f, 0, 0, true, "Untagged", "UI");	// the right half, where the attack buttons are
		pm.listAMark = new List<Transform>();
		for (int i = 0; i < 5; i++) pm.listAMark.Add(At(Obj("mark" + i, ui), -1.2f + 0.6f * i, i == 3 ? 0.6f : -0.3f).transform);
		pm.arrowMark = Sprite("arrowMark", ui, "Arrow_001");
		pm.pointMark = Sprite("pointMark", ui, "Point_001");
		pm.pointMark.gameObject.SetActive(false);
		pm.talkBox = Obj("talkBox", ui);
		pm.textTuto = Label("textTuto", pm.talkBox, "");
		pm.continueButton = Button("continueButton", pm.talkBox, pm, "EndTutorial").gameObject;
		pm.listDNotifier = Notifiers("DN", ui, 8);
		pm.listMyDNotifier = Notifiers("MyDN", ui, 4);

		// The hero's buttons and the one that pauses; the super dash button shows when the gauge is full.
		GameObject hero = Obj("hero", null, typeof(BoneAnimation));
		MyPlayer player = hero.AddComponent<MyPlayer>();
		Button("Menu", ui, pm, "OnMenu");
		Button("AtkUp", ui, player, "OnAtkUp");
		Button("AtkMid", ui, player, "OnAtkMid");
		Button("AtkLow", ui, player, "OnAtkLow");
		Button("Jump", ui, player, "OnJump");
		Button("Sword", ui, player, "OnSword");
		Button("Dash", ui, player, "OnDash", "OnDashOff");
		Button("Stop", ui, player, "OnStop", "OnStopOff");
		player.superDButton = Button("superDButton", ui, player, "OnSuperDash").gameObject;
		player.superDButton.AddComponent<UISprite>();
		player.sdButtonTween = player.superDButton.AddComponent<TweenColor>();
		player.sdButtonTween.to = new Color(1f, 0.6f, 0.2f);
		player.sdButtonTween.enabled = false;
		TargetManager target = At(Obj("target", hero, typeof(TargetManager)), 4f, 0.4f).GetComponent<TargetManager>();
		target.targetTop = Sprite("targetTop", ui, "Target");
		target.targetMid = Sprite("targetMid", ui, "Target");
		target.targetLow = Sprite("targetLow", ui, "Target");

		pm.winPopup = Obj("winPopup", ui);
		Button("WinOk", pm.winPopup, pm, "OnWinOk");
		pm.endingPopup = Obj("endingPopup", ui);	// any touch closes it once OnEndReady has come
		pm.OptionPanel = Obj("OptionPanel", ui);
		Button("Close", pm.OptionPanel, pm, "OnClose");
		Button("Quit", pm.OptionPanel, pm, "OnQuit");
		// Over everything: the notices and the backdrop that fades.
		pm.textNotice = Label("textNotice", ui, "");
		pm.textNotice.gameObject.SetActive(false);
		pm.textError = Label("textError", ui, "");
		pm.textError.gameObject.SetActive(false);
		pm.spriteBack = Sprite("spriteBack", ui, "");

		// The game camera, with the sky and the spawn points it carries 12 ahead of it (24 ahead of the hero).
		GameObject goCam = Obj("GameCam", null, typeof(Camera));
		goCam.transform.position = new Vector3(12f, fHeroY + 3f, -10f);
		pm.m_cam = goCam.GetComponent<Camera>();
		pm.m_cam.orthographicSize = 8f;
		FollowCam follow = goCam.AddComponent<FollowCam>();
		follow.target = hero;
		follow.bDontY = true;	// the view stays level when the hero jumps
		GameObject sky = At(Obj("sky", goCam, typeof(tk2dSprite), typeof(Background)), 0, 0);
		cm.skySprite = sky.GetComponent<tk2dSprite>();
		cm.bonusSky = new Color(1f, 0.8f, 0.4f);
		cm.endSky = new Color(0.4f, 0.3f, 0.6f);
		cm.transSpawnEnemy = At(Obj("spawnEnemy", goCam), 12f, -3f).transform;
		cm.transSpawnThrow = At(Obj("spawnThrow", goCam), 12f, -3f).transform;
		pm.transSpawnBonus = At(Obj("spawnBonus", goCam), 10f, 0f).transform;
		foreach (Transform tr in new[] { cm.transSpawnEnemy, cm.transSpawnThrow, pm.transSpawnBonus }) tr.localPosition += Vector3.forward * 10f;

		// Two ground pieces 40.75 long (PlayManager moves the one behind 40.75 ahead of the other).
		pm.listLand = new List<GameObject>();
		for (int i = 0; i < 2; i++)
		{
			GameObject land = Obj("land" + i, null, typeof(MeshFilter), typeof(MeshRenderer), typeof(Ground), typeof(TexScroller));
			land.transform.position = new Vector3(40.75f * i, fHeroY - 3f, -1f);
			Box(land, 40.75f, 4f, 0, 0, false, "Ground", "Ground");
			pm.listLand.Add(land);
		}
		pm.curLand = pm.listLand[0];

		// The hero: body 1 x 2.8 from the ground up, the Hit and Sword bones, the arm with the shield
		// in front, the sword (moved to the Hit bone), the target finder ahead, the pet behind.
		hero.transform.position = new Vector3(0, fHeroY, 0);
		Body(hero, false, 1f);
		Box(hero, 1f, 2.8f, 0, 0.4f, false, "Player", "Player");
		At(Obj("Hit", hero), 1.3f, 0.4f);
		At(Obj("Sword", hero), 0.9f, 1f);
		pm.m_player = hero;
		player.manager = pm;
		player.fRunSpeed = 12f;
		player.fJumpPower = 8f;
		player.fSpeed = 5f;
		player.fDecHp = 1f;
		player.fRegenStamina = 2f;
		player.fConsumeStamina = 20f;
		player.fComboLimitTime = 0.5f;
		player.fAttackSpeed = 0.5f;
		player.fStmAddPerBlock = 10f;
		player.fSuperDashDuration = 5f;
		player.arm = At(Obj("arm", hero), 0.8f, 0.6f);
		player.shield = Obj("shield", player.arm, typeof(Shield));
		player.shield.transform.localScale = new Vector3(0.7f, 0.7f, 1f);	// BigShield sets it to one
		Body(player.shield, true, 0);
		Box(player.shield, 0.7f, 2.3f, 0, 0, false, "Shield", "Shield");
		player.shield.GetComponent<Shield>().fShakeDuration = 0.3f;
		player.shield.GetComponent<Shield>().fTiltMax = 15f;
		player.shieldSfx = Obj("shieldSfx", player.shield);
		player.attackObj = Obj("attackObj", hero);
		Body(player.attackObj, true, 0);
		Box(player.attackObj, 1.4f, 0.6f, 0, 0, true, "Sword", "PBullet");
		// The swings hold the Hit bone in front at an enemy's head, body and leg; the sword box reaches one of them.
		foreach (string strD in new[] { "", "D" }) Places(hero, "Hit", strD + "AttackUp 1.3 1.35 " + strD + "AttackMid 1.3 0.4 " + strD + "AttackLow 1.3 -0.55");
		player.atkUpSfx = Obj("atkUpSfx", hero);
		player.lifeStealSfx = Obj("lifeStealSfx", hero);
		player.caution = At(Obj("caution", hero, typeof(tk2dSprite)), 2f, 2.5f).GetComponent<tk2dSprite>();
		player.sdSphere = Obj("sdSphere", hero, typeof(tk2dSprite)).GetComponent<tk2dSprite>();
		player.sdSphere.color = new Color(1f, 1f, 1f, 0.8f);
		player.sdSphere.gameObject.SetActive(false);
		Body(target.gameObject, true, 0);
		Box(target.gameObject, 4f, 2.8f, 0, 0, true, "Untagged", "Target");
		cm.targetManager = target;
		pm.pet = At(Obj("pet", hero, typeof(Follower)), -0.8f, 0.6f);	// its shots live while within 13 of the camera
		Body(pm.pet, true, 0);
		Box(pm.pet, 0.6f, 0.6f, 0, 0, true, "Untagged", "Player");
		Follower pet = pm.pet.GetComponent<Follower>();
		pet.fDamage = 10f;
		pet.fShotSpeed = 10f;

		// Projectiles: the enemies' on EBullet, the hero's and the pet's shots on PBullet.
		GameObject arrow = BulletPf("Arrow", BULLET_TYPE.Arrow, 16f, 0.3f, 8f, 0.8f, 0.12f);
		arrow.GetComponent<Bullet>().bTurn = true;
		BulletPf("Dagger", BULLET_TYPE.Dagger, 10f, 0f, 6f, 0.6f, 0.2f);
		BulletPf("SpeedDagger", BULLET_TYPE.SpeedDagger, 20f, 0f, 6f, 0.6f, 0.2f);
		BulletPf("Axe", BULLET_TYPE.Axe, 9f, 0.5f, 12f, 0.6f, 0.6f);
		Bullet bomb = BulletPf("TimeBomb", BULLET_TYPE.TimeBomb, 3f, 0.4f, 20f, 0.6f, 0.6f).GetComponent<Bullet>();
		bomb.bBoomAtGround = false;	// thrown high, it lands by the hero about when its fuse is out
		bomb.fExplodeMinTime = 2f;
		bomb.fExplodeMaxTime = 3f;
		bomb.fExplodeRange = 4f;
		Bullet trap = BulletPf("Trap", BULLET_TYPE.Trap, 0f, 0f, 10f, 0.8f, 0.4f).GetComponent<Bullet>();
		trap.bBoomAtGround = false;	// it lies on the ground at the enemy point, hurts and stays
		trap.m_child.transform.localPosition = new Vector3(0, -0.8f, 0);
		trap.m_child.GetComponent<Rigidbody2D>().isKinematic = true;
		trap.m_child.GetComponent<BoxCollider2D>().isTrigger = true;
		player.projPf = BulletPf("HeroShot", BULLET_TYPE.Arrow, 14f, 0f, 0f, 0.6f, 0.2f, "PBullet");
		// The pet's shots fall to the ground some 7 ahead: it helps against what comes close.
		pet.projPf = BulletPf("PetShot", BULLET_TYPE.Arrow, 14f, 1f, 0f, 0.4f, 0.2f, "PBullet");

		// Enemies: hp, hp a level, damage, body damage, speed, gold, attack range, shoot delay.
		EnemyPf(MON_TYPE.MeleeNormal, 120, 20, 10, 10, 0, 10, 5, 0, null);
		EnemyPf(MON_TYPE.MeleePower, 200, 30, 20, 15, 0, 15, 5, 0, null);
		EnemyPf(MON_TYPE.MeleeDash, 100, 15, 15, 15, 6, 12, 5, 0, null);
		EnemyPf(MON_TYPE.RangeNormal, 80, 15, 0, 8, 0, 12, 0, 2.5f, arrow);
		EnemyPf(MON_TYPE.RangeFly, 60, 10, 0, 10, 3, 12, 1, 3, arrow);
		EnemyPf(MON_TYPE.MeleeFly, 60, 10, 0, 15, 4, 12, 1, 0, null);
		EnemyPf(MON_TYPE.ShieldFix, 140, 20, 12, 12, 0, 15, 5, 0, null);
		EnemyPf(MON_TYPE.ShieldMove, 140, 20, 12, 12, 0, 15, 5, 0, null);
		cm.listEnemy = new List<EnemyPool>();
		foreach (MON_TYPE type in Enum.GetValues(typeof(MON_TYPE)))
			cm.listEnemy.Add(new EnemyPool { prefab = s_dicPf[type.ToString()], type = type, nMaxCount = 4 });

		// Items: the kill drops (a coin, or a buff item that the shield takes), the floating
		// bonuses a touch takes, and the bonus time's gold that the hero runs through.
		pm.goldCoin = Obj("goldCoin", s_goPrefabs, typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		Body(pm.goldCoin, false, 0).fixedAngle = true;
		Box(pm.goldCoin, 0.5f, 0.5f, 0, 0, false, "Untagged", "Bonus");
		GoldBonus coin = pm.goldCoin.AddComponent<GoldBonus>();
		coin.nBaseGold = 5;
		coin.nLvGold = 1;
		coin.hitSound = Sound("coin hit");
		pm.ItemAtk = BonusPf("ItemAtk", BONUS_TYPE.POWER, BUFF_TYPE.AtkUp, 1.5f, 0, 1);
		pm.ItemBS = BonusPf("ItemBS", BONUS_TYPE.POWER, BUFF_TYPE.BigShield, 1f, 0, 1);
		pm.ItemLS = BonusPf("ItemLS", BONUS_TYPE.POWER, BUFF_TYPE.LifeSteal, 0.2f, 0, 1);
		BonusPf("BonusHp", BONUS_TYPE.HP, BUFF_TYPE.Sheild, 20f, 2f, 1);
		BonusPf("BonusStm", BONUS_TYPE.STM, BUFF_TYPE.Sheild, 30f, 2f, 1);
		BonusPf("BonusGold", BONUS_TYPE.GOLD, BUFF_TYPE.Sheild, 10f, 2f, 3);
		cm.GItemPf = BonusPf("GItem", BONUS_TYPE.GOLD, BUFF_TYPE.Sheild, 5f, 2f, 1);
		cm.GItemPf.layer = LayerMask.NameToLayer("Default");	// Bonus ignores Player; these meet the hero
		pm.fItvBonusMin = 10f;
		pm.fItvBonusMax = 16f;

		// Effects: pools that hide after their clip, and the HP bar and level label of each enemy.
		GameObject fx = Obj("Effects", null);
		pm.listHitSfx = new List<SfxObj> { Sfx("hitSfx0", fx), Sfx("hitSfx1", fx), Sfx("hitSfx2", fx) };
		pm.listHitArmorSfx = new List<SfxObj> { Sfx("armorSfx0", fx), Sfx("armorSfx1", fx), Sfx("armorSfx2", fx) };
		pm.GoldSfx = Sfx("GoldSfx", fx);
		pm.GoldISfx = Sfx("GoldISfx", fx);
		pm.StmISfx = Sfx("StmISfx", fx);
		pm.StrISfx = Sfx("StrISfx", fx);
		Resources.Register("Prefabs/UI/HpBar", Obj("HpBar", s_goPrefabs, typeof(UISlider)));
		Resources.Register("Prefabs/UI/LvText", Obj("LvText", s_goPrefabs, typeof(UILabel)));

		// The chapters: bonus time 2 long after each, 3 to 6 gold items a burst.
		cm.fFeverDist = 2f;
		cm.nStraitCountMin = 3;
		cm.nStraitCountMax = 6;
		cm.fItvBtwStrait = 0.8f;
		cm.fStraitItv = 0.2f;
		string s = "MeleeNormal 3 RangeNormal 1 MeleePower 1 MeleeDash 1 RangeFly 1 MeleeFly 1 ShieldFix 1 ShieldMove 1";
		string t = "Dagger 3 Arrow 1 Axe 1 TimeBomb 1 Trap 1";
		cm.listChapter = new List<ChapterInfo>
		{
			//      length lv-up armour new monster    level combo fast  enemies, thrown items
			Chapter(6, 2.5f, 0, "MeleeNormal", 1, 0f, 0f, "MeleeNormal 1", "Dagger 1"),
			Chapter(7, 3, 0, "RangeNormal", 1, 0.2f, 0f, "MeleeNormal 2 RangeNormal 1", "Dagger 2 Arrow 1"),
			Chapter(8, 3, 0, "MeleePower", 2, 0.2f, 0f, "MeleeNormal 2 RangeNormal 1 MeleePower 1", "Dagger 2 Arrow 1 Axe 1"),
			Chapter(8, 3, 0, "MeleeDash", 2, 0.25f, 0.1f, "MeleeNormal 2 RangeNormal 1 MeleePower 1 MeleeDash 1", "Dagger 2 Arrow 1 Axe 1"),
			Chapter(9, 3, 0, "RangeFly", 3, 0.25f, 0.1f, "MeleeNormal 2 RangeNormal 1 MeleePower 1 MeleeDash 1 RangeFly 1", "Dagger 2 Arrow 1 Axe 1 TimeBomb 2"),
			Chapter(9, 3, 1, "MeleeFly", 3, 0.3f, 0.15f, "MeleeNormal 3 RangeNormal 1 MeleePower 1 MeleeDash 1 RangeFly 1 MeleeFly 1", "Dagger 2 Arrow 1 Axe 1 TimeBomb 2"),
			Chapter(10, 3, 1, "ShieldFix", 4, 0.3f, 0.15f, "MeleeNormal 3 RangeNormal 1 MeleePower 1 MeleeDash 1 RangeFly 1 MeleeFly 1 ShieldFix 1", "Dagger 2 Arrow 1 Axe 1 TimeBomb 2 Trap 2"),
			Chapter(10, 3, 1, "ShieldMove", 4, 0.3f, 0.2f, s, t),
			Chapter(10, 3, 1, "", 5, 0.3f, 0.2f, s, t),
			Chapter(11, 3, 2, "", 5, 0.35f, 0.2f, s, t),
			Chapter(11, 3, 2, "", 6, 0.35f, 0.25f, s, t),
			Chapter(12, 3, 2, "", 6, 0.35f, 0.25f, s, t),
			Chapter(12, 3, 2, "", 7, 0.4f, 0.25f, s, t),
		};
		for (int i = 0; i < cm.listChapter.Count; i++) cm.listChapter[i].nID = i;
	}

	/// <summary>A chapter, numbered by its index. Lengths are in ChapterManager's distance (a tenth of a
	/// world unit).</summary>
	static ChapterInfo Chapter(float fLength, float fLvUpDist, int nArmor, string strNewMon, int nLv, float fCombo, float fFast, string strEnemy, string strThrow)
	{
		ChapterInfo ch = new ChapterInfo
		{
			fLength = fLength, fLvUpDist = fLvUpDist, nArmorPart = nArmor, nStartLv = nLv,
			bNewMon = strNewMon != "", newMonType = strNewMon != "" ? (MON_TYPE)Enum.Parse(typeof(MON_TYPE), strNewMon) : 0,
			fComboRatio = fCombo, fMixedComboRate = 1, fMonComboRate = 1, fThrowComboRate = 1,
			nMonComboMin = 2, nMonComboMax = 4, fMonComboItv = 0.35f, nThrowComboMin = 3, nThrowComboMax = 6, fThrowComboItv = 0.18f,
			fMonSpawnRatio = 0.6f, fMonSpawnMinDist = 1.5f, fMonSpawnMaxDist = 2.5f,
			fThrowSpawnRatio = 0.4f, fTItemSpawnMinDist = 1f, fTItemSpawnMaxDist = 1.8f,
			fItvBonusMin = 10f, fItvBonusMax = 16f,
			listEnemyPos = new List<ENEMY_POS> { ENEMY_POS.Top, ENEMY_POS.Mid, ENEMY_POS.Bot },
			fastDagger = new SpawnInfo { enemyPf = fFast > 0 ? s_dicPf["SpeedDagger"] : null, fSpawnRate = fFast },
			listEnemy = Spawns(strEnemy), listThrowItem = Spawns(strThrow), listBonus = Spawns("BonusHp 1 BonusStm 1 BonusGold 2"),
		};
		return ch;
	}
	/// <summary>"Name weight Name weight ..." as spawn entries of those prefabs.</summary>
	static List<SpawnInfo> Spawns(string str)
	{
		List<SpawnInfo> list = new List<SpawnInfo>();
		string[] a = str.Split(' ');
		for (int i = 0; i < a.Length; i += 2)
		{
			SpawnInfo info = new SpawnInfo { enemyPf = s_dicPf[a[i]], fSpawnRate = F(a[i + 1]) };
			MON_TYPE type;
			if (Enum.TryParse(a[i], out type)) info.typeID = type;
			list.Add(info);
		}
		return list;
	}

	/// <summary>An enemy prefab named after its type, standing at the hero's height on a kinematic body.
	/// Ground ones are bone animated (SmoothMoves) and hit on their head, body and leg parts (their own
	/// collider is off, as Enemy.Init turns on only a flying one's); melee ones carry a weapon moved to
	/// the Hit bone, shield soldiers a shield part at the Shield bone, the archer shoots from the Weapon
	/// bone. Flying ones (2D Toolkit) are hit on their own collider.</summary>
	static void EnemyPf(MON_TYPE type, float fHp, float fLvHp, float fDmg, float fColl, float fSpeed, int nGold, float fRange, float fShootDelay, GameObject arrow)
	{
		bool bFly = type == MON_TYPE.RangeFly || type == MON_TYPE.MeleeFly;
		GameObject go = Obj(type.ToString(), s_goPrefabs, typeof(MeshRenderer));
		s_dicPf[go.name] = go;
		Body(go, true, 0);
		Box(go, 1f, bFly ? 0.6f : 2.8f, 0, bFly ? 0 : 0.4f, true, "Enemy", "Enemy").enabled = bFly;
		Enemy e = go.AddComponent<Enemy>();
		e.monType = type;
		e.fBaseHp = fHp; e.fLvHp = fLvHp;
		e.fBaseDmg = fDmg; e.flvDmg = fDmg / 5;
		e.fCollDamage = fColl; e.flvCDmg = fColl / 5;
		e.fSpeed = fSpeed;
		e.nBaseGold = nGold; e.nLvGold = 2;
		e.fAttackRange = fRange;
		e.fShootDelay = fShootDelay;
		e.arrow = arrow;
		e.bShowHp = true;
		e.flashShader = new Shader();
		e.hitSound = Sound("enemy hit");
		if (bFly)
		{
			go.AddComponent<tk2dSprite>();
			go.AddComponent<tk2dSpriteAnimator>();
			return;
		}
		go.AddComponent<BoneAnimation>();
		e.headPart = Part("headPart", go, BodyPart.BODY_PART.Head, 0.7f, 0.9f, 0, 1.35f);
		e.bodyPart = Part("bodyPart", go, BodyPart.BODY_PART.Body, 0.9f, 1f, 0, 0.4f);
		e.underPart = Part("underPart", go, BodyPart.BODY_PART.Leg, 0.8f, 0.9f, 0, -0.55f);
		At(Obj("Hit", go), 0.8f, 0.6f);
		if (type == MON_TYPE.RangeNormal) At(Obj("Weapon", go), -0.5f, 0.8f);
		if (type == MON_TYPE.ShieldFix || type == MON_TYPE.ShieldMove)
		{
			At(Obj("Shield", go), -0.7f, 0.6f);
			e.shieldPart = Part("shieldPart", go, BodyPart.BODY_PART.Shield, 0.3f, 1.4f, -0.7f, 0.6f);
		}
		if (type == MON_TYPE.MeleePower)
		{
			e.weakPoint = At(Obj("weakPoint", go, typeof(WeakPoint)), 0.45f, 0.5f);
			Body(e.weakPoint, true, 0);
			Box(e.weakPoint, 0.3f, 0.3f, 0, 0, true, "Untagged", "Enemy");
			e.weakPoint.GetComponent<WeakPoint>().fDeltaMin = 0.2f;
			e.weakPoint.GetComponent<WeakPoint>().fDeltaMax = 1.2f;
		}
		if (type == MON_TYPE.RangeNormal) return;
		// Aiming draws the weapon back behind the enemy; the swing holds it just in front of it at the
		// hero's upper, middle or lower body, where the hero running in meets it, the shield (ahead) first.
		Places(go, "Hit", "AimHigh 0.8 1.4 AimMid 0.8 0.6 AimLow 0.8 -0.3 AttackHigh -0.2 1.4 AttackMid -0.2 0.6 AttackLow -0.2 -0.3");
		// The weapon: a solid box the shield knocks away, with the part that flies off.
		e.weapon = Obj("weapon", go, typeof(Weapon));
		Body(e.weapon, false, 0);
		Box(e.weapon, 1f, 0.4f, 0, 0, false, "Weapon", "Weapon");
		Weapon w = e.weapon.GetComponent<Weapon>();
		w.body = Obj("blade", e.weapon);
		Body(w.body, false, 0);
	}
	/// <summary>Each clip in str ("clip x y clip x y ...") holds the bone at that local place while it plays.</summary>
	static void Places(GameObject go, string strBone, string str)
	{
		string[] a = str.Split(' ');
		for (int i = 0; i < a.Length; i += 3)
			go.GetComponent<BoneAnimation>().listPlace.Add(new BoneAnimation.BonePlace { clip = a[i], bone = strBone, pos = new Vector3(F(a[i + 1]), F(a[i + 2]), 0) });
	}
	static BodyPart Part(string strName, GameObject enemy, BodyPart.BODY_PART part, float w, float h, float x, float y)
	{
		GameObject go = At(Obj(strName, enemy, typeof(BodyPart)), x, y);
		Body(go, true, 0);
		Box(go, w, h, 0, 0, true, "Enemy", "Enemy");
		go.GetComponent<BodyPart>().partType = part;
		return go.GetComponent<BodyPart>();
	}

	/// <summary>A projectile prefab: the Bullet on top, the moving part (body, box tagged Proj, sprite) below.</summary>
	static GameObject BulletPf(string strName, BULLET_TYPE type, float fSpeed, float fGravity, float fDmg, float w, float h, string strLayer = "EBullet")
	{
		GameObject go = Obj(strName, s_goPrefabs);
		s_dicPf[strName] = go;
		Bullet b = go.AddComponent<Bullet>();
		b.m_BType = type;
		b.m_speed = fSpeed;
		b.m_gravity = fGravity;
		b.m_fDmg = fDmg;
		b.m_fLvDmg = fDmg / 5;
		b.m_fLvSpeed = fSpeed / 40;
		b.m_child = Obj("child", go, typeof(tk2dSprite));
		Body(b.m_child, false, fGravity);
		Box(b.m_child, w, h, 0, 0, false, "Proj", strLayer);
		return go;
	}

	/// <summary>An item prefab (BonusObj): one that drifts (fSpeed) floats on a kinematic body and is
	/// taken by a touch, the others fall when popped and give their buff to the shield.</summary>
	static GameObject BonusPf(string strName, BONUS_TYPE type, BUFF_TYPE buff, float fValue, float fSpeed, int nCharge)
	{
		GameObject go = Obj(strName, s_goPrefabs, typeof(BonusObj));
		s_dicPf[strName] = go;
		Body(go, fSpeed > 0, 0);
		Box(go, fSpeed > 0 ? 1f : 0.6f, fSpeed > 0 ? 1f : 0.6f, 0, 0, fSpeed > 0, fSpeed > 0 ? "bonus" : "Untagged", "Bonus");
		BonusObj bonus = go.GetComponent<BonusObj>();
		bonus.type = type;
		bonus.bType = buff;
		bonus.fValue = fValue;
		bonus.fLvValue = 1;
		bonus.m_speed = fSpeed;
		bonus.m_amp = 0.5f;
		bonus.nChargeMin = nCharge;
		bonus.nChargeMax = nCharge;
		bonus.fDuration = 10f;
		return go;
	}

	static List<DamageNotifier> Notifiers(string strName, GameObject parent, int nCount)
	{
		List<DamageNotifier> list = new List<DamageNotifier>();
		for (int i = 0; i < nCount; i++)
		{
			GameObject go = Obj(strName + i, parent, typeof(UILabel));
			Body(go, false, 0);
			DamageNotifier dn = go.AddComponent<DamageNotifier>();
			dn.fShowTime = 0.6f;
			dn.fEaseOutTime = 0.4f;
			dn.fSpeed = 0.3f;
			dn.greenColor = new Color(0, 1, 0);
			dn.goldColor = Color.yellow;
			dn.dmgColor = Color.red;
			list.Add(dn);
		}
		return list;
	}

	/// <summary>A pooled effect: hidden until played, hidden again when its clip ends.</summary>
	static SfxObj Sfx(string strName, GameObject parent)
	{
		GameObject go = Obj(strName, parent, typeof(tk2dSprite), typeof(tk2dSpriteAnimator), typeof(SfxObj));
		go.GetComponent<SfxObj>().bHide = true;
		go.SetActive(false);
		return go.GetComponent<SfxObj>();
	}

	/// <summary>The stage's lines: the hero, enemies, projectiles and items on the field, the ground and the sky.</summary>
	static partial void ScreenStage(List<string> list)
	{
		PlayManager pm = MyProfile.g_manager;
		if (!pm) return;
		MyPlayer p = pm.player;
		list.Add("hero: hp " + Num(p.fCurHp) + "/" + Num(p.fMaxHp) + " stamina " + Num(p.fCurStamina) + "/" + Num(p.fMaxStamina) + At(p.transform.position));
		float fAngle = p.shield.transform.eulerAngles.z;
		list.Add("pet:" + At(pm.pet.transform.position) + ", shield:" + At(p.shield.transform.position) + " angle " + Num(fAngle > 180 ? fAngle - 360 : fAngle));
		list.Add("camera:" + At(pm.m_cam.transform.position));
		Color c = pm.chapterManager.skySprite.color;
		list.Add("sky: color " + Num(c.r) + " " + Num(c.g) + " " + Num(c.b));
		foreach (GameObject go in Engine.Objects)
		{
			if (!go.activeInHierarchy) continue;
			Enemy e = go.GetComponent<Enemy>();
			if (e) list.Add("enemy " + go.name + ": hp " + Num(e.fCurHp) + "/" + Num(e.fMaxHp) + At(go.transform.position) + Clip(go) + Armour(e));
			Bullet b = go.GetComponent<Bullet>();
			if (b) list.Add("projectile " + go.name + ":" + At(b.m_child.transform.position));
			if (go.GetComponent<BonusObj>() || go.GetComponent<GoldBonus>())
			{
				Vector3 v = pm.m_cam.WorldToScreenPoint(go.transform.position);
				list.Add("item " + go.name + ":" + At(go.transform.position) + " screen " + Num((float)Math.Round(v.x)) + " " + Num((float)Math.Round(v.y)));
			}
			if (go.GetComponent<Ground>()) list.Add("ground " + go.name + ": x " + Num(go.transform.position.x) + " uv " + Num(go.GetComponent<MeshFilter>().mesh.uv[0].x));
		}
	}
	static string At(Vector3 v) { return " x " + Num(v.x) + " y " + Num(v.y); }
	/// <summary>The clip an enemy plays (aiming, attacking, moving...), from the names the scripts play.</summary>
	static string Clip(GameObject go)
	{
		StrGlobal g = MyProfile.gStrGlobal;
		BoneAnimation anim = go.GetComponent<BoneAnimation>();
		tk2dSpriteAnimator anim2d = go.GetComponent<tk2dSpriteAnimator>();
		foreach (string s in new[] { g.strAimHigh, g.strAimMid, g.strAimLow, g.strAtkHigh, g.strAtkMid, g.strAtkLow, g.strMove, g.strStand, g.strHit, g.strDie })
			if (anim ? anim.IsPlaying(s) : anim2d.IsPlaying(s)) return " " + s;
		return "";
	}
	static string Armour(Enemy e)
	{
		string s = "";
		foreach (BodyPart part in new[] { e.headPart, e.bodyPart, e.underPart }) if (part && part.bArmor) s += " " + part.partType;
		return s == "" ? "" : " armour" + s;
	}
}
