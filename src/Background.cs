/*
 * Makes this surface detonate projectiles that land on it. A 2D collision with a collider tagged
 * "Proj" looks up a Bullet on that object or its parents and calls Boom only when that bullet's
 * bBoomAtGround flag is set.
 */
using UnityEngine;

public class Background : MonoBehaviour {

    public bool bUseTilt;
    Vector3 vStart = new Vector3(30.0f, 0.0f, -1.0f);
    Vector3 vDir;
    

    void Start()
    {
        if( bUseTilt )
        {
            vDir = Quaternion.AngleAxis( -5, Vector3.left) * Vector3.left;
        }
        else
        {
            vDir = Vector3.left;
        }

    }

	void FixedUpdate ()
    {
    
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if( coll.collider.tag == "Proj" )
        {
            // GetComponentInParent lets the hit collider sit on a child of the bullet object; a
            // collider with no Bullet above it is ignored.
            Bullet bullet = coll.gameObject.GetComponentInParent<Bullet>();
            if( bullet != null )
            {
                if (bullet.bBoomAtGround)
                {
                    bullet.Boom(false, false);
                }
            }
        }
    }
}
