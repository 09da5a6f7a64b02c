/*
 * A thrown projectile driven by a Rigidbody2D. Shoot or Toss sets the velocity from a direction
 * and m_speed. Update tilts the child to its flight direction when bTurn is set, fades the sprite
 * after FadeOut, and destroys the bullet once it is more than 13 units horizontally from the
 * camera. A TimeBomb gets a countdown label at Awake that follows the child on screen; at zero it
 * damages the player when close enough and calls Boom. Boom spawns m_effect at the child, and Out
 * destroys both the label and the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public int nScore = 50;
    public int nCoolScore = 5;

    public float m_speed;
    public float m_gravity;
    public Defines.BULLET_TYPE m_BType;
    public CommonSkill.OBJ_TYPE bulType;

    public bool bTurn;
    public bool bBoomAtGround = true;
    public bool bPenetration;

    public float fShotRange = 5.0f;

    public float m_fDmg;
    public float m_fLvDmg;
    public float m_fLvSpeed;
    public int nLv;

    public Color shieldColor = new Color(0.0f, 0.0f, 1.0f);
    public GameObject m_effect;
    public GameObject m_child;

    public float fExplodeMinTime;
    public float fExplodeMaxTime;
    public float fExplodeRange;

    GameObject m_target;

    tk2dSprite sprite;

    bool bInRange;

    Vector3 m_direction;
    Vector3 m_dest;
    Vector3 m_vStart;

    float m_fHalf;
    float m_fBoomTime;

    float fAttackTime = 1.0f;
    float m_fHitRadius;
    float m_fShakeDuration;
    float m_fShakeAccum;
    float fHittableTime;
    float fAccumTime;
    float fExplodeTime;

    bool bFadeOut;

    CommonSkill.CSkill m_owner;
    Rigidbody2D body;
    PlayManager manager;

    float fLastAttackTime;

    Vector3 vPos = new Vector3();

    UILabel textTime;
    Vector3 vTextPos;

    Color changeColor;

	void Awake()
	{
        body = gameObject.GetComponentInChildren<Rigidbody2D>();
        sprite = gameObject.GetComponentInChildren<tk2dSprite>();
        // The sprite's starting colour is kept so FadeOut can change only its alpha.
        changeColor = sprite.color;
		manager = Defines.MyProfile.g_manager;

        if( m_BType == Defines.BULLET_TYPE.TimeBomb )
        {
            // The fuse is an absolute level time: loaded at 10 s with a 2–4 s range, the bomb
            // explodes somewhere between 12 and 14 s.
            fExplodeTime = Time.timeSinceLevelLoad + Random.Range(fExplodeMinTime, fExplodeMaxTime);

            GameObject textPool = GameObject.Find("HpPanel");
            // The label is created under the "HpPanel" UI object, so it renders in UI space rather
            // than in the game world.
            GameObject textNode = (GameObject)Resources.Load("Prefabs/UI/LvText", typeof(GameObject));
            textNode = NGUITools.AddChild(textPool, textNode);

            textTime = textNode.GetComponent<UILabel>();

            vTextPos = gameObject.transform.position;
        }
	}

    void OnDestroy()
    {
        
    }

    public void Out()
    {
        // Only TimeBomb bullets own a label, so the other types skip this step.
        if (textTime)
        {
            GameObject.Destroy(textTime.gameObject);
        }

        GameObject.Destroy(gameObject);
    }

    public void ChangeY(float fHeight)
    {
        // vPos is a reused field whose z is never set, so ChangeY also moves the bullet to z 0.
        vPos.x = gameObject.transform.position.x;
        vPos.y = fHeight;
        gameObject.transform.position = vPos;
    }

    public float GetDmg()
    {
        // With m_fDmg 10, m_fLvDmg 2 and nLv 3, the damage is 10 + 3 × 2 = 16.
        return m_fDmg + nLv * m_fLvDmg;
    }

	void Update()
	{
        if( textTime )
        {
            vTextPos.x = m_child.transform.position.x - 0.1f;
            vTextPos.y = m_child.transform.position.y + 0.3f;

            // Game camera to viewport, then viewport to UI camera, places the label over the
            // bullet in UI space.
            textTime.transform.position = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vTextPos));

            float fTime = fExplodeTime - Time.timeSinceLevelLoad;
            // Truncating and adding 1 shows 3 with 2.3 s left and 1 with 0.4 s left.
            textTime.text = ((int)fTime + 1).ToString();

            if( fTime <= 0.0f )
            {
                Defines.MyProfile.gSoundManager.PlaySound(7);

                float fRelDist = Mathf.Abs(gameObject.transform.position.x - Defines.MyProfile.g_manager.m_player.transform.position.x);
                // Only the horizontal distance counts. With a player collider 1 wide and
                // fExplodeRange 2, the player is hit when closer than 1.5.
                float fMaxDist = (Defines.MyProfile.g_manager.m_player.collider2D.bounds.size.x + fExplodeRange) * 0.5f;

                if (fMaxDist > fRelDist)
                {
                    Defines.MyProfile.g_manager.player.ApplyDmg(GetDmg(), true);
                }

                // Destroy takes effect at the end of the frame, so the rest of this Update still
                // runs.
                Boom(false, false);
            }
        }

        if (bFadeOut)
        {
            // Lerp clamps its input, so alpha reaches 0 after 1 second, while Out runs 3 seconds
            // after FadeOut.
            changeColor.a = Mathf.Lerp(1.0f, 0.0f, fAccumTime);
            fAccumTime += Time.deltaTime;
            sprite.color = changeColor;
        }

		if (m_child != null && bTurn)
		{
            // Vector2.Angle is unsigned (0–180), so the sign of the rotation axis chooses a
            // nose-down or nose-up tilt from the vertical velocity.
            if (body.velocity.y < 0)
            {
                m_child.transform.rotation =
                    Quaternion.AngleAxis(Vector2.Angle(body.velocity, Vector3.left), Vector3.forward);
            }
            else
            {
                m_child.transform.rotation =
                    Quaternion.AngleAxis(Vector3.Angle(body.velocity, Vector3.left), -Vector3.forward);
            }
		}

        // 화면에서 한참 뒤쪽으로 멀어진 투척 물은 자동으로 제거해 준다.
		if ( Mathf.Abs( body.transform.position.x - Defines.MyProfile.g_manager.m_cam.transform.position.x) > 13.0f)
		{
			Out();
		}
	}

    public void FadeOut()
    {
        bFadeOut = true;
        fAccumTime = 0.0f;
        Invoke("Out", 3.0f);
    }

    public void AddSpeed(float fSpeed)
    {
        m_speed += fSpeed;

        if (m_gravity > 0.001f)
        {
            // Gravity grows with the added speed, and only for bullets that already fall: adding 2
            // under gravity 9.81 raises the scale by about 0.2.
            m_gravity += fSpeed / Physics2D.gravity.magnitude;
            body.gravityScale = m_gravity;
        }

        // The current heading is kept and only the magnitude changes; a zero velocity normalizes
        // to zero and stays still.
        body.velocity = body.velocity.normalized * m_speed;
    }

    public void Toss(Vector3 vStart, Vector3 vDest)
    {
        body.gravityScale = m_gravity;
        m_dest = vDest;
        m_vStart = vStart;
        m_direction = m_dest - m_vStart;
        m_direction.Normalize();
        Vector2 vel = new Vector2(m_direction.x, m_direction.y);
        vel *= m_speed;

        body.velocity = vel;
    }

    public void Shoot(Vector3 vDir)
    {
        // m_speed is raised in place, so every call adds nLv × m_fLvSpeed again.
        m_speed += m_fLvSpeed * nLv;
        body.gravityScale = m_gravity;
        manager = Defines.MyProfile.g_manager;

        m_direction = vDir;
        m_direction.Normalize();

        // The velocity uses vDir's own length, so a caller must pass a unit vector to get exactly
        // m_speed.
        vDir *= m_speed;
        body.velocity = vDir;

        if( m_BType == Defines.BULLET_TYPE.Axe )
        {
            m_child.rigidbody2D.AddTorque(-50.0f);
        }
    }

    public void Shoot(Vector3 vStart, Vector3 vDest)
    {
        body.gravityScale = m_gravity;
        m_dest = vDest;

        m_vStart = vStart;
        m_direction = m_dest - m_vStart;
        m_direction.Normalize();

        Vector2 vel = new Vector2(m_direction.x, m_direction.y);
        vel *= m_speed;

        body.velocity = vel;
    }

    public float GetHitTime()
    {
        // Time for the gap to close while both move toward each other: 10 units at player speed 5
        // plus bullet speed 5 takes 1 s.
        return Mathf.Abs(transform.position.x - Defines.MyProfile.g_manager.m_player.transform.position.x) / (Defines.MyProfile.g_data.fSpeed + m_speed);
    }
	public float GetHeight(float fDuration)
	{
		// 4.9 is half of 9.8, so this is the drop ½·g·t² under this gravity scale: scale 1 over 1
		// s gives 4.9.
		return (4.9f * m_gravity * (fDuration * fDuration));
	}

	public void Boom(bool bScore = false, bool bCool = false)
	{
		if (m_effect != null)
		{
            // m_child must be set whenever m_effect is, because the effect spawns at the child's
            // position.
            GameObject.Instantiate(m_effect, m_child.transform.position, transform.rotation);
        }
		
		Out();
	}
}
