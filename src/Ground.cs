/*
 * Handles what lands on the ground: projectiles whose Bullet has bBoomAtGround are frozen in
 * place, cut off from further collisions and faded out, and objects tagged bonus are destroyed.
 */
using UnityEngine;

public class Ground : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "Proj")
        {
            // Searches parents too, since the collider may sit on a child of the Bullet's object.
            Bullet curBullet = coll.gameObject.GetComponentInParent<Bullet>();
            if (curBullet != null)
            {
                if (curBullet.bBoomAtGround)
                {
                    coll.gameObject.layer = LayerMask.NameToLayer("Broken");
                    coll.collider.isTrigger = true;

                    coll.collider.enabled = false;
                    // Kinematic body plus zero gravity and velocity on m_child keeps the bullet
                    // where it struck while FadeOut runs.
                    coll.rigidbody.isKinematic = true;
                    
                    curBullet.m_child.rigidbody2D.gravityScale = 0.0f;
                    curBullet.m_child.rigidbody2D.velocity = Vector2.zero;
                    curBullet.bTurn = false;
                    curBullet.FadeOut();
                }
            }
        }
        else if (coll.gameObject.tag == "bonus")
        {
            // remove bonus
            GameObject.Destroy(coll.gameObject);
        }
    }

}
