/*
 * Fires projectiles rightward at a fixed interval from a companion that tracks the player's shield
 * vertically, and ends the round through the shared manager when a projectile or enemy touches it,
 * by collision or trigger. Each frame it shoots first, then copies the shield's y.
 */
using UnityEngine;

public class Follower : MonoBehaviour {

    public float fDamage;
    public float fShotSpeed = 0.3f;
    public GameObject projPf;
    /// <summary>
    /// Starts at zero, so the first shot comes almost at once; each shot then moves it fShotSpeed
    /// seconds ahead, e.g. 0.3 gives about three shots a second.
    /// </summary>
    private float fNextShootTime;
    private Vector3 vPos;
    private Vector3 vLocalPos;

	void Start () {
        vPos = this.gameObject.transform.position;
        vLocalPos = this.gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

        OnAttack();

        vLocalPos.y = Defines.MyProfile.g_manager.player.shield.transform.localPosition.y;
        this.gameObject.transform.localPosition = vLocalPos;

        vPos.x = this.gameObject.transform.position.x;
        vPos.y = Defines.MyProfile.g_manager.player.shield.transform.position.y;
        this.gameObject.transform.position = vPos;
	}

    void OnAttack()
    {
        if (fNextShootTime < Time.timeSinceLevelLoad)
        {
            GameObject preBullet = (GameObject)Instantiate(projPf, this.gameObject.transform.position, this.gameObject.transform.rotation);
            Bullet curBullet = preBullet.GetComponent<Bullet>();
            curBullet.m_fDmg = fDamage;
            curBullet.Shoot(Vector3.right);
            fNextShootTime = Time.timeSinceLevelLoad + fShotSpeed;
        }
    }
        
    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.collider.tag == "Proj" || coll.collider.tag == "Enemy") {
            Defines.MyProfile.g_manager.Lost();    
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Proj" || other.tag == "Enemy") {
            Defines.MyProfile.g_manager.Lost();    
        }
    }

}
