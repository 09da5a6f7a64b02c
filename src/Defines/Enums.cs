/*
 * Shared game enums: monster kinds, buffs, bonuses, bullets, floating notifiers, enemy rows,
 * combos and character states, plus the EFFECT sound slot numbers. Enum members are numbered from
 * 0 in the order written, so reordering them changes every stored or compared value.
 */
namespace Defines
{
	public enum MON_TYPE
	{
		MeleeNormal,
		MeleePower,
		MeleeDash,
		RangeNormal,
		RangeFly,
		MeleeFly,
		ShieldFix,
		ShieldMove
	}

	public enum BUFF_TYPE
	{
		Sheild,
		AtkUp,
		BigShield,
		LifeSteal
	}

	public enum BONUS_TYPE
	{
		POWER,
		STM,
		HP,
		GOLD,
		GOLD_COIN
	}

	public enum BULLET_TYPE
	{
		Arrow,
		Dagger,
		SpeedDagger,
		Axe,
		TimeBomb,
		Trap
	}

	public enum NotifierType
	{
		Type_bounceL,
		Type_bounceLG,
		Type_bounce,
		Type_bounceG,
		Type_upward
	}

	public enum NotifierCate
	{
		Cate_Dmg,
		Cate_DmgEnemy,
		Cate_Gold,
		Cate_Heal
	}

	public enum ENEMY_TYPE
	{
		MONSTER
	}

	public enum ENEMY_POS
	{
		Top,
		Mid,
		Bot
	}

	public enum COMBO_TYPE
	{
		None,
		Enemy,
		Throw,
		Mixed
	}

	public enum STATE
	{
		Standing,
		Attaking,
		SAttaking,
		Winning,
		Losing,
		Moving,
		Hitting,
		Dying,
		Dead
	}

	// SoundManager.arrSound slots, above the literal PlaySound numbers the scripts use (0 to 20).
	public static class EFFECT
	{
		/// <summary>
		/// Each constant is an index into the menu's 31-entry sound table in Menu.cs: e_warning
		/// (22) is "warning", and e_hit_e (30) is the last entry.
		/// </summary>
		public const int e_stamina_full = 21;
		public const int e_warning = 22;
		public const int e_shield = 23;
		public const int e_shield_warning = 24;
		public const int e_att_player = 25;
		public const int e_evade = 26;
		public const int e_bullet_boom = 27;
		public const int e_unarmed_crash = 28;
		public const int e_hit_p = 29;
		public const int e_hit_e = 30;
	}
}
