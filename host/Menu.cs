// The host's scene 1: the menu. MainScene, DataManager, SoundManager, Ads and GoogleAnalyticsV3 on
// one object, every widget and panel of MainScene wired, a button for each handler, the sitting hero.
using UnityEngine;

public static partial class Host
{
	// The menu's sound slots: 0-5 are the menu's own (PlaySound 0..5), 6-20 the stage's literal
	// numbers, 21-30 Defines.EFFECT.
	static readonly string[] s_arrMenuSound = { "click", "buy", "switch", "popup", "reward", "cancel",
		"sfx 6", "bomb", "coin", "coin hit", "coin rain", "sfx 11", "item", "clear", "sfx 14", "sfx 15",
		"sfx 16", "sfx 17", "sfx 18", "sfx 19", "item bounce", "stamina full", "warning", "shield",
		"shield warning", "player attack", "evade", "bullet boom", "unarmed crash", "player hit", "enemy hit" };

	/// <summary>
	/// The menu's root object. Slider and Toggle point their widgets at it, so BuildMenu assigns it
	/// before it calls them, and it keeps the last menu built until BuildMenu runs again.
	/// </summary>
	static GameObject s_goMenu;

	/// <summary>
	/// Each helper makes the widget through Add under the given parent and sets the one field the
	/// menu reads; the name given is the one Host's commands and Screen go by.
	/// </summary>
	static UILabel Label(string strName, GameObject parent, string strText)
	{
		UILabel label = Add<UILabel>(strName, parent);
		label.text = strText;
		return label;
	}
	static UISprite Sprite(string strName, GameObject parent, string strSprite)
	{
		UISprite sprite = Add<UISprite>(strName, parent);
		sprite.spriteName = strSprite;
		return sprite;
	}
	static UISlider Slider(string strName, GameObject parent, string strHandler)
	{
		UISlider slider = Add<UISlider>(strName, parent);
		// The slider reports to the object that holds MainScene, by handler name, for example
		// OnSoundChange.
		slider.eventReceiver = s_goMenu;
		slider.functionName = strHandler;
		return slider;
	}
	static UIToggle Toggle(string strName, GameObject parent, int nGroup, string strHandler)
	{
		UIToggle toggle = Add<UIToggle>(strName, parent);
		// Group 1 pairs the language toggles and group 2 the UI on/off pair; for a nonzero group,
		// Host's toggle command only ever switches a toggle on.
		toggle.group = nGroup;
		toggle.eventReceiver = s_goMenu;
		toggle.functionName = strHandler;
		return toggle;
	}

	/// <summary>Scene 1: the menu.</summary>
	static partial void BuildMenu()
	{
		// SoundManager first: its Awake registers it before MainScene's Awake plays sounds.
		s_goMenu = Obj("MainScene", null, typeof(SoundManager), typeof(DataManager), typeof(Ads), typeof(GoogleAnalyticsV3), typeof(MainScene));
		MainScene scene = s_goMenu.GetComponent<MainScene>();
		SoundManager sound = s_goMenu.GetComponent<SoundManager>();
		// Music gets its own looping AudioSource on the menu object, apart from the effect slots.
		sound.bgm = Add<AudioSource>("bgm", s_goMenu);
		sound.bgm.clip = Clip("menu music");
		sound.bgm.loop = true;
		// The slot table is sized from s_arrMenuSound (31 names), so a slot number is its index:
		// slot 7 is "bomb", and Defines.EFFECT.e_hit_e (30) is "enemy hit".
		sound.arrSound = new Defines.SoundObj[s_arrMenuSound.Length];
		for (int i = 0; i < s_arrMenuSound.Length; i++) sound.arrSound[i] = Sound(s_arrMenuSound[i]);
		// These are the components already added on s_goMenu above, not new objects.
		scene.ad = s_goMenu.GetComponent<Ads>();
		scene.googleAnalytics = s_goMenu.GetComponent<GoogleAnalyticsV3>();
		// The hints CHAT1..CHAT10 of Localization.csv; CHAT11 and CHAT12 only stand in for 1 and 2.
		scene.nMaxTalkCount = 10;
		scene.fTalkShowTime = 3f;
		scene.fTalkRefreshTime = 9f;

		// The camera and every widget below hang from UI Root. MainChar sits at the top level with
		// the BoneAnimation that Host.Screen reads for the hero line.
		GameObject root = Obj("UI Root", null);
		scene.camera = Obj("Camera", root, typeof(Camera));
		Obj("MainChar", null, typeof(SmoothMoves.BoneAnimation), typeof(MainChar));

		// The main screen.
		scene.textGold = Label("textGold", root, "0");
		scene.textBonusP = Label("textBonusP", root, "0");
		scene.textProgress = Label("textProgress", root, "0%");
		scene.textScore = Label("textScore", root, "");
		scene.talkBox = Sprite("talkBox", root, "talkbox");
		// textTalk is a child of talkBox, so hiding the box hides the text too, because
		// activeInHierarchy follows the parent.
		scene.textTalk = Label("textTalk", scene.talkBox.gameObject, "");
		// Buttons kept only by name are reached by Host's click command through GameObject.Find,
		// which takes the first active object with that name, so names must stay unique among
		// shown objects.
		Button("Play", root, scene, "OnPlayKnight");
		scene.ConButton = Button("ConButton", root, scene, "OnContinue");
		Button("CompMode", root, scene, "OnCompMode");
		Button("Upgrade", root, scene, "OnUpgrade");
		Button("Option", root, scene, "OnOption");
		// BuyButton and RateButton are stored as GameObjects, while the other buttons are stored
		// as the value Button returns.
		scene.BuyButton = Button("BuyButton", root, scene, "OnBuy").gameObject;
		scene.RateButton = Button("RateButton", root, scene, "OnRatePop").gameObject;
		Button("Credit", root, scene, "OnCredit");
		Button("ShowA", root, scene, "OnShowA");
		Button("ShowRank", root, scene, "OnShowRank");

		// Upgrades and perks.
		scene.upgradePanel = Obj("upgradePanel", root);
		GameObject p = scene.upgradePanel;
		scene.textDmg = Label("textDmg", p, "");
		scene.textDmgCost = Label("textDmgCost", p, "");
		scene.addDmg = Button("addDmg", p, scene, "OnAddDmg");
		scene.textHealth = Label("textHealth", p, "");
		scene.textHealthCost = Label("textHealthCost", p, "");
		scene.addHp = Button("addHp", p, scene, "OnAddHealth");
		scene.textGE = Label("textGE", p, "");
		scene.textGECost = Label("textGECost", p, "");
		scene.addGold = Button("addGold", p, scene, "OnAddGoldEarn");
		scene.textCrit = Label("textCrit", p, "");
		scene.textCritCost = Label("textCritCost", p, "");
		scene.addCri = Button("addCri", p, scene, "OnAddCritical");
		scene.Bonus1Button = Button("Bonus1Button", p, scene, "OnBonus1");
		// Each perk sprite is a child of its own button: DBonus_01 to DBonus_04 in order.
		scene.spriteBonus1 = Sprite("spriteBonus1", scene.Bonus1Button.gameObject, "DBonus_01");
		scene.Bonus2Button = Button("Bonus2Button", p, scene, "OnBonus2");
		scene.spriteBonus2 = Sprite("spriteBonus2", scene.Bonus2Button.gameObject, "DBonus_02");
		scene.Bonus3Button = Button("Bonus3Button", p, scene, "OnBonus3");
		scene.spriteBonus3 = Sprite("spriteBonus3", scene.Bonus3Button.gameObject, "DBonus_03");
		scene.Bonus4Button = Button("Bonus4Button", p, scene, "OnBonus4");
		scene.spriteBonus4 = Sprite("spriteBonus4", scene.Bonus4Button.gameObject, "DBonus_04");
		Button("Close", p, scene, "OnClose");

		// Options.
		scene.optionPanel = p = Obj("optionPanel", root);
		scene.SfxSlider = Slider("SfxSlider", p, "OnSoundChange");
		scene.BgmSlider = Slider("BgmSlider", p, "OnMusicChange");
		scene.toggleEng = Toggle("toggleEng", p, 1, "OnEnglish");
		scene.toggleKor = Toggle("toggleKor", p, 1, "OnKorean");
		scene.toggleOn = Toggle("toggleOn", p, 2, "OnUIOn");
		scene.toggleOff = Toggle("toggleOff", p, 2, "OnUIOff");
		Button("Tutorial", p, scene, "OnTutorial");
		scene.textTutorial = Label("textTutorial", p, "");
		Button("Confirm", p, scene, "OnConfirm");

		// The yes/no popup (buy, rating, competitive mode) and the perk popup.
		scene.popupPanel = p = Obj("popupPanel", root);
		scene.textPopText = Label("textPopText", p, "");
		scene.textPopReward = Label("textPopReward", p, "");
		Button("BuyYes", p, scene, "OnBuyYes");
		Button("BuyNo", p, scene, "OnBuyNo");
		scene.BonusPopPanel = p = Obj("BonusPopPanel", root);
		scene.textBonusTitle = Label("textBonusTitle", p, "");
		scene.textBonus = Label("textBonus", p, "");
		scene.spriteBonusIcon = Sprite("spriteBonusIcon", p, "");
		scene.getBonusButton = Button("getBonusButton", p, scene, "OnGetBonus");
		Button("CloseBonusPop", p, scene, "OnCloseBonusPop");

		// Over everything: the notice line (shown by ShowNotice) and the backdrop that fades.
		scene.textNotice = Label("textNotice", root, "");
		// The notice starts hidden, and because its name has no panel suffix, Screen leaves it out
		// entirely until it is shown.
		scene.textNotice.gameObject.SetActive(false);
		scene.spriteBack = Sprite("spriteBack", root, "");
		// Black with an empty sprite name, so Screen prints it as "sprite spriteBack: alpha"
		// followed by a number.
		scene.spriteBack.color = Color.black;
	}
}
