/*
 * Enum types for skills. Only SKILL_TYPE has members (SKILL_INSTANT, SKILL_PROJ); the others
 * declare none, so 0 is their only value.
 */
namespace CommonSkill
{
	public enum TARGET_TYPE
	{
	}

	public enum AURA_TYPE
	{
	}

	public enum CHANCE_TYPE
	{
	}

	public enum SKILL_AFFECT_TYPE
	{
	}

	public enum ATTACK_TYPE
	{
	}

	public enum SKILL_TYPE
	{
		SKILL_INSTANT,
		SKILL_PROJ
	}

	public enum SKILL_TYPE2
	{
	}

	public enum PROJ_TYPE
	{
	}

	public enum PROJ_HIT_TYPE
	{
	}

	public enum PROJ_HIT_EFFECT
	{
	}

	public enum OBJ_TYPE
	{
	}
}
