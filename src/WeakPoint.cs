/*
 * Places a weak spot at a random local height on its enemy. A projectile trigger hitting a living
 * enemy deals double damage, a solid projectile collision deals normal damage, and the bullet
 * explodes either way.
 */
using UnityEngine;

public class WeakPoint : MonoBehaviour
{
	public float fDeltaMin;
	public float fDeltaMax;

	private Enemy enemy;
	private float fY;

	void Start ()
	{
		enemy = gameObject.GetComponentInParent<Enemy>();

		// The height is picked once at Start between fDeltaMin and fDeltaMax, replacing the
		// authored local y.
		fY = Random.Range(fDeltaMin, fDeltaMax);
		Vector3 vPos = gameObject.transform.localPosition;
		vPos.y = fY;
		gameObject.transform.localPosition = vPos;
	}

	void OnTriggerEnter2D( Collider2D other )
	{
		if( other.tag == "Proj" )
		{
			// Health at or below 0.01 counts as dead, so trigger hits on a finished enemy do
			// nothing.
			if( enemy.fCurHp > 0.01f )
			{
				Defines.MyProfile.gSoundManager.PlaySound(5);

				Bullet bullet;
				bullet = other.gameObject.GetComponentInParent<Bullet>();
				
				enemy.ApplyDmg( bullet.GetDmg()*2.0f, true );

				bullet.Boom (false, false);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if( coll.collider.tag == "Proj" )
		{
			Defines.MyProfile.gSoundManager.PlaySound(5);

			Bullet bullet;
			bullet = coll.gameObject.GetComponentInParent<Bullet>();
			
			enemy.ApplyDmg( bullet.GetDmg(), true );

			bullet.Boom (false, false);
		}
	}
}
