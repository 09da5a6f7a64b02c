/*
 * Handles hits on one part of an enemy's body and forwards damage to the Enemy found in its
 * parents. A "Proj" trigger counts only while the enemy's HP is above 0.01: a shield part destroys
 * the projectile, and other parts damage the enemy. A "Sword" trigger counts once per enable; a
 * shield part cancels the player's attack, and other parts take damage only when the manager's
 * atkWhere names this part. Armored parts take half the player's attack damage and play the armor
 * effect, while bare parts take full damage.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour {
    public BODY_PART partType;
    Enemy enemy;
    public float fDeltaMin;
    public float fDeltaMax;
    public bool bArmor;
    public bool bLastArmor;

    float fY;
    /// <summary>
    /// Read once in Start as half the player's fAttackDmg, so attack 100 gives 50 per armored hit;
    /// later changes to the player's damage do not reach this value.
    /// </summary>
    float fArmorDmg;

    bool bHitBySword;

    // Use this for initialization
    void Start ()
    {
        enemy = gameObject.GetComponentInParent<Enemy>();
        fArmorDmg = Defines.MyProfile.g_manager.player.fAttackDmg * 0.5f;
	}

    void OnEnable()
    {
        // Cleared on every enable, so a re-enabled body part can take one sword hit again.
        bHitBySword = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Proj" )
        {
            // Projectiles that reach an enemy at or below 0.01 HP do nothing here, and they are
            // not destroyed either.
            if(enemy.fCurHp > 0.01f)
            {
                Bullet bullet = other.gameObject.GetComponentInParent<Bullet>();

                if( partType == BODY_PART.Shield )
                {
                    Defines.MyProfile.g_manager.PlayHitArmorSfx(transform.position);

                    Defines.MyProfile.gSoundManager.PlaySound(3);
                    // Only the shield branch calls Boom; the armored and bare branches damage the
                    // enemy and leave the projectile in flight.
                    bullet.Boom(false, false);
                }
                else
                {
                    if( bArmor )
                    {
                        Defines.MyProfile.g_manager.PlayHitArmorSfx(transform.position);
                        Defines.MyProfile.gSoundManager.PlaySound(2);
                        enemy.ApplyDmg(fArmorDmg, true);
                    }
                    else
                    {
                        Defines.MyProfile.g_manager.PlayHitSfx(transform.position);
                        Defines.MyProfile.gSoundManager.PlaySound(5);
                        enemy.ApplyDmg(Defines.MyProfile.g_manager.player.fAttackDmg, true);
                    } 
                }
            }
        }
        // 검에 맞 았을때
        if( other.tag == "Sword" )
        {
            // 맞았으면 중복으로 맞지 못하게 세팅
            if (bHitBySword)
            {
                return;
            }
            // The flag is set before the atkWhere check. A sword that touches a part it was not
            // aimed at still uses up that part's single sword hit until the part is re-enabled.
            bHitBySword = true;

            if (partType == BODY_PART.Shield)
            {
                Defines.MyProfile.g_manager.PlayHitArmorSfx(transform.position);
                Defines.MyProfile.gSoundManager.PlaySound(3);
                Defines.MyProfile.g_manager.player.AttackOff();
            }
            else
            {
                // Sword damage lands only on the part the current attack targets (atkWhere), even
                // when the blade also overlaps other parts.
                if (Defines.MyProfile.g_manager.atkWhere != partType )
                {
                    return;
                }
                if (bArmor)
                {
                    Defines.MyProfile.g_manager.PlayHitArmorSfx(transform.position);
                    Defines.MyProfile.gSoundManager.PlaySound(2);
                    
                    enemy.ApplyDmg(fArmorDmg, true);
                }
                else
                {
                    Defines.MyProfile.g_manager.PlayHitSfx(transform.position);
                    Defines.MyProfile.gSoundManager.PlaySound(5);

                    enemy.ApplyDmg(Defines.MyProfile.g_manager.player.fAttackDmg, true);
                }
            }
        }
    }

    public Enemy GetEnemy()
    {
        return enemy;
    }

    public enum BODY_PART
    {
        Head = 0,
        Body = 1,
        Leg = 2,
        Shield = 3,
    };
}
