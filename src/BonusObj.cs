/*
 * A pickup that drifts left while bobbing around its spawn height, and removes itself once it is
 * more than 20 units from the camera. When the "Player" trigger enters, Touch applies a stamina,
 * healing, gold or score effect according to type and spends one charge; at zero charges the
 * pickup is removed. When it collides with a "Shield" collider, it instead grants the player the
 * buff in bType and is removed at once. Out unregisters the pickup from the manager before
 * destroying its object.
 */
using UnityEngine;

public class BonusObj : MonoBehaviour {
    public Defines.BONUS_TYPE type;
    public Defines.BUFF_TYPE bType;

    public float m_amp = 1.0f;
    public float m_speed;
    public float fUdSpeedMin = 2.0f;
    public float fUdSpeedMax = 2.0f;
    public float fUdSpeed;

    public int nChargeMin;
    public int nChargeMax;
    public int nCharge;
    public float fValueMin;
    public float fValueMax;
    public float fValue;
    public int fLvValue;
    public float fDuration;

    public int nScore = 500;

    float fOriginY;

    Vector3 m_move;

    void Awake()
    {
        // The bob centre is taken once here. Whenever m_speed is positive, Update rebuilds y
        // around this height and overrides any vertical motion from Pop or PopRight.
        fOriginY = gameObject.transform.position.y;
        fUdSpeed = Random.Range(fUdSpeedMin, fUdSpeedMax);
        // The integer Random.Range excludes its max, so min 1 and max 3 give 1 or 2 charges; equal
        // bounds give exactly min.
        nCharge = Random.Range(nChargeMin, nChargeMax);
    }

    public void Out()
    {
        Defines.MyProfile.g_manager.RemoveBonus(this);
        GameObject.Destroy(gameObject);
    }

    void Update()
    {
        if (m_speed > 0.001f)
        {
            Vector3 pos = gameObject.transform.position;
            pos.x -= m_speed * Time.deltaTime;
            // PingPong over length 2 runs 0..2, and subtracting 1 gives -1..1, so y swings ±m_amp
            // around fOriginY. With fUdSpeed 2, one full up-and-down cycle takes 2 seconds.
            pos.y = fOriginY + (m_amp * (-1.0f + Mathf.PingPong(Time.time * fUdSpeed, 2.0f)));
            gameObject.transform.position = pos;
        }

        // Vector2.Distance drops z and compares only the x/y distance to the camera.
        if( Vector2.Distance(Defines.MyProfile.g_manager.m_cam.transform.position, transform.position ) > 20.0f )
        {
            Out();
        }
    }

    public void Touch(Vector3 vPos)
    {
        // vPos is a struct copy, so setting z for the effect position leaves the caller's vector
        // unchanged.
        vPos.z = -2.0f;
        // 젬 타입
        switch (type)
        {
            case Defines.BONUS_TYPE.POWER :
                // POWER only raises nScore by 50, with no sound or effect, but it still spends a
                // charge below.
                nScore += 50;
                break;
            case Defines.BONUS_TYPE.STM:
                Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.STM, vPos);
                Defines.MyProfile.gSoundManager.PlaySound(12);
                Defines.MyProfile.g_manager.player.AddStamina(fValue);
                Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position, Localization.Get("StmRecover"), Defines.NotifierType.Type_bounceG, Defines.NotifierCate.Cate_Heal, false);
                break;
            case Defines.BONUS_TYPE.HP:
				Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.HP, vPos);
                Defines.MyProfile.gSoundManager.PlaySound(12);
                // Healing is negative damage that scales with enemy level: fValue 20, fLvValue 5
                // and nEnemyLv 3 give ApplyDmg(-35).
                Defines.MyProfile.g_manager.player.ApplyDmg(-(fValue + (fLvValue * Defines.MyProfile.nEnemyLv) ), false);
                break;
            case Defines.BONUS_TYPE.GOLD:
				Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.GOLD, vPos);
                Defines.MyProfile.gSoundManager.PlaySound(8);
                // Gold is fValue plus fLvValue times nEnemyLv, added once and shown as paid.
                int nExtra = (int)fValue + (fLvValue * Defines.MyProfile.nEnemyLv);
                Defines.MyProfile.g_manager.ShowDN(gameObject.transform.position, Defines.MyProfile.g_manager.AddGold(nExtra), Defines.NotifierType.Type_bounce, Defines.NotifierCate.Cate_Gold, false);
                break;
                
        }

        // Every touch spends a charge, including types with no case in the switch.
        nCharge -= 1;
        if (nCharge <= 0)
        {
            Out();
        }
    }

    public void Pop()
    {
        // Gravity is switched on so the random 300–400 push along vPop turns into an arc.
        gameObject.rigidbody2D.gravityScale = 1.1f;
        gameObject.rigidbody2D.AddForce(Defines.MyProfile.vPop* Random.Range(300.0f, 400.0f), ForceMode2D.Force);
    }

    public void PopRight()
    {
        gameObject.rigidbody2D.gravityScale = 1.1f;
        gameObject.rigidbody2D.AddForce(Defines.MyProfile.vPopRight * Random.Range(300.0f, 400.0f), ForceMode2D.Force);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Shield")
        {
            Defines.MyProfile.gSoundManager.PlaySound(20);
            // The buff is granted before the effect. A buff type with no case below plays no
            // effect but still removes the pickup.
            Defines.MyProfile.g_manager.player.GetBuff(bType, fDuration, fValue);

            Vector3 vPos = gameObject.transform.position;
            vPos.y += 1;
            switch( bType )
            {
                case Defines.BUFF_TYPE.AtkUp :
                    Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.HP,   vPos);
                    break;
                case Defines.BUFF_TYPE.BigShield :
                    Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.STM,   vPos);
                    break;
                case Defines.BUFF_TYPE.LifeSteal :
                    Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.HP,   vPos);
                    break;
            }

            Out();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if( other.tag == "Player" )
        {
            Touch(other.gameObject.transform.position);
        }
    }
}
