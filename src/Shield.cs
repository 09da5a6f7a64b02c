/*
 * Drives the player's shield. Each block of a tagged projectile or blockable weapon adds stamina
 * and refreshes the energy gauge, and projectiles are then handled by bullet type: arrows stick or
 * deflect, daggers and axes are knocked away, and others explode. Every collision, whatever its
 * tag, restarts a damped wobble whose direction depends on whether contact was above or below the
 * shield's origin. Update plays the wobble out over a base angle of 0, or 50 degrees when the
 * player's slider is above 0.9.
 */
using System;
using UnityEngine;

public class Shield : MonoBehaviour
{
	public float 		fShakeDuration;
	public float 		fTiltMax;
	private MyPlayer	player;
	private Quaternion qRotation;
	private Quaternion qUpRotation;
	
	private float		fShakeAccum;
	private bool		bUpside;

	void Awake()
	{
		// Starting the accumulator at the duration means Update sees no shake in progress until a
		// hit resets it to zero.
		fShakeAccum = fShakeDuration;		//default
		player = GetComponentInParent<MyPlayer>();
		qUpRotation = Quaternion.Euler( 0, 0, 50 );
	}

	void Update()
	{
		if( fShakeDuration > fShakeAccum )
		{
			fShakeAccum += Time.deltaTime;

			// Elapsed time over duration, so the shake fades from full to none as the
			// accumulator approaches fShakeDuration.
			float multi = 1 - fShakeAccum / fShakeDuration;		//0에서 1로 갈수록 덜 흔들리게..

			// For example, with fShakeDuration 0.5, at fShakeAccum 0.25 multi is 0.5, so the tilt
			// swings at half of fTiltMax.
			float fTilt = Mathf.Sin(fShakeAccum * 360) * multi;

			if( bUpside )
				fTilt *= fTiltMax;
			else
				fTilt *= -fTiltMax;

			// A raised shield adds the wobble on top of the same 50 degree base that qUpRotation
			// holds at rest.
			if( Defines.MyProfile.g_manager.player.fSliderValue > 0.9f )
				transform.rotation = Quaternion.Euler( 0, 0, fTilt + 50 );
			else
				transform.rotation = Quaternion.Euler( 0, 0, fTilt );
		}
		else
		{
			if( Defines.MyProfile.g_manager.player.fSliderValue > 0.9f )
				transform.rotation = qUpRotation;
			else
				transform.rotation = Quaternion.identity;
		}
	}

	void TiltUpside()
	{
		bUpside = true;
		fShakeAccum = 0;
	}

	void TiltDownside()
	{
		bUpside = false;
		fShakeAccum = 0;
	}

	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.collider.tag == "Proj") {
			Bullet bullet;

			player.AddStamina( player.fStmAddPerBlock );
			Defines.MyProfile.g_manager.UpdateEnergyGauge();

			bullet = coll.gameObject.GetComponentInParent<Bullet>();
			
			coll.gameObject.layer = LayerMask.NameToLayer( "Broken" );
			Defines.MyProfile.g_manager.PlayHitArmorSfx(coll.contacts[0].point + Vector2.right);

			if( bullet )
			{
				if( bullet.m_BType == Defines.BULLET_TYPE.Arrow )
				{
					// An arrow whose body is left of the shield's x spins off at 8 units per
					// second back along the contact normal. Otherwise it is frozen and parented to
					// the shield so it moves with it.
					if( coll.rigidbody.position.x < gameObject.transform.position.x )
					{		//shield broken
						Defines.MyProfile.gSoundManager.PlaySound( 1 );
						bullet.m_child.rigidbody2D.AddTorque( 700 );
						bullet.m_child.rigidbody2D.velocity = coll.contacts[0].normal * -8;
					}
					else
					{		//bullet arrested
						Defines.MyProfile.gSoundManager.PlaySound( 0 );
						coll.collider.isTrigger = true;
						coll.collider.enabled = false;
						coll.rigidbody.isKinematic = true;
						bullet.m_child.rigidbody2D.gravityScale = 0;
						bullet.m_child.rigidbody2D.velocity = Vector2.zero;
						bullet.gameObject.transform.parent = gameObject.transform;		//shield as parent
						
						
						if( Defines.MyProfile.g_manager.player.fSliderValue < 0.9f )
						{
							Vector3 temp = coll.rigidbody.position;
							// The arrow's height is clamped to between 2.3 and 3.6 above the
							// shield origin. For example, an arrow at shield y+5 ends at y+3.6.
							temp.y = Mathf.Clamp(temp.y, gameObject.transform.position.y+2.3f, gameObject.transform.position.y+3.6f);
							temp.z = 2;
							coll.rigidbody.position = temp;						// make arrow to be plueged anywhere in shaft
						}
						else
						{
							// A raised shield nudges the arrow by a fixed local offset of (-0.2,
							// -0.5) instead of clamping its height.
							Vector3 temp = coll.gameObject.transform.localPosition;
							temp.x -= 0.2f;
							temp.y -= 0.5f;
							coll.gameObject.transform.localPosition = temp;						// make arrow to be plueged anywhere in shaft
						}

					}

					bullet.bTurn = false;
					bullet.FadeOut();

					// The flag is set right after, so tutorial 4 starts only on the first arrow
					// ever blocked.
					if( Defines.MyProfile.g_data.bTuto4 == false )
					{
						Defines.MyProfile.g_manager.StartTutorial( 4 );
						Defines.MyProfile.g_data.bTuto4 = true;
					}
				}
				else if( bullet.m_BType == Defines.BULLET_TYPE.Dagger || bullet.m_BType == Defines.BULLET_TYPE.SpeedDagger )
				{
					Defines.MyProfile.gSoundManager.PlaySound(4);

					bullet.bTurn = false;
					bullet.bBoomAtGround = true;
					bullet.m_child.rigidbody2D.AddTorque( 700 );
					bullet.m_child.rigidbody2D.gravityScale = 1;
					bullet.m_child.rigidbody2D.velocity = coll.contacts[0].normal * -8;
					bullet.FadeOut();
				}
				else if( bullet.m_BType == Defines.BULLET_TYPE.Axe )
				{
					if( UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f )
					{
						Defines.MyProfile.gSoundManager.PlaySound(2);
					}
					else
					{
						Defines.MyProfile.gSoundManager.PlaySound(3);
					}
					
					bullet.bTurn = false;
					bullet.bBoomAtGround = true;
					bullet.m_child.rigidbody2D.AddTorque( 100 );
					bullet.m_child.rigidbody2D.gravityScale = 1;
					bullet.m_child.rigidbody2D.velocity = coll.contacts[0].normal * -8;
					bullet.FadeOut();
				}
				else
				{
					bullet.Boom(false, false);
				}
			}
		}
		else if (coll.collider.tag == "Weapon") {
			Weapon weapon = coll.gameObject.GetComponent<Weapon>();
			Defines.MyProfile.g_manager.PlayHitArmorSfx(coll.contacts[0].point);

			// Unblockable weapons still play the armour sound but give no stamina and are not
			// knocked away.
			if( weapon.GetBlockable() )
			{
				player.AddStamina( player.fStmAddPerBlock );
				Defines.MyProfile.g_manager.UpdateEnergyGauge();

				// The integer Range excludes its maximum, so this returns 0 or 1, giving each
				// sound an equal chance.
				if( UnityEngine.Random.Range(0, 2) != 0 )
				{
					Defines.MyProfile.gSoundManager.PlaySound(2);
				}
				else
				{
					Defines.MyProfile.gSoundManager.PlaySound(3);
				}
				
				weapon.OnShielded();


				if( Defines.MyProfile.g_data.bBonusDR )		//방패 쳐막기에 성공했을때 무기 dmg의 20% 추가 피해
				{
					// For example, a weapon dealing 50 damage returns 10 to its enemy.
					weapon.enemy.ApplyDmg( weapon.GetDmg() * 0.2f, false );
				}
			}
		}

		//if FROM top
		if (coll.contacts[0].point.y > gameObject.transform.position.y) {
			TiltUpside();
		} else {										//if FROM under
			TiltDownside();
		}
	}
}
