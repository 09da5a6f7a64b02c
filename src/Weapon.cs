/*
 * Implements an enemy's parryable melee weapon. Init attaches it to its enemy and resets it and
 * its optional body. OnShielded, called when a shield blocks, detaches and retags it as broken,
 * throws the body, and schedules Remove to deactivate both. GetDmg forwards the enemy's damage.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public bool bCanBlock = true;
	public bool bPlayers = false;
	public GameObject	body;
	private Vector3		vBodyPos = new Vector3( 1.55f, 0.05f, 0.0f );
	[HideInInspector] public Enemy enemy;

	void Awake()
	{
		// Only parented, non-player weapons look up their Enemy here. OnShielded, InitPos, Init
		// and GetDmg all read enemy.
		if( gameObject.transform.parent && bPlayers == false )
		enemy = gameObject.transform.parent.gameObject.GetComponent<Enemy>();
	}

	public void OnShielded()
	{
		if( enemy.monType == Defines.MON_TYPE.MeleeDash )
			enemy.Stuck ();

		enemy.bWeaponGrab = false;
		if( gameObject.transform.parent )
			gameObject.transform.parent = null;
		
		gameObject.layer = LayerMask.NameToLayer( "Broken" );
		gameObject.tag = "Broken";

		// Remove runs one second later, leaving the thrown body in play until both are
		// deactivated.
		Invoke ("Remove", 1.0f);

		if( body )
		{
			body.SetActive(true);
			body.rigidbody2D.gravityScale = 1.0f;
			// The force (1,1)*1200 throws the body up and to the right once gravity is back on.
			body.rigidbody2D.AddForce((Vector2.right + Vector2.up)*1200);
		}
	}

	public void InitPos()
	{
		if( body && enemy.bWeaponGrab )
		{
			body.transform.position = Vector3.zero;
			body.transform.localPosition = vBodyPos;
			body.transform.localRotation = Quaternion.identity;
			body.rigidbody2D.gravityScale = 0;
		}
	}

	public void Init()
	{
		gameObject.SetActive (true);
		enemy.weapon = gameObject;
		enemy.bWeaponGrab = true;

		gameObject.transform.parent = enemy.gameObject.transform;
		gameObject.transform.position = Vector3.zero;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
		// Zero gravity keeps the re-attached weapon in the enemy's hand until a block restores it
		// through OnShielded.
		gameObject.rigidbody2D.gravityScale = 0.0f;
		gameObject.layer = LayerMask.NameToLayer( "Weapon" );
		gameObject.tag = "Weapon";

		if( body )
		{
			body.SetActive(true);
			body.transform.position = Vector3.zero;
			body.transform.localPosition = vBodyPos;
			body.transform.localRotation = Quaternion.identity;
			body.rigidbody2D.gravityScale = 0;
		}
	}

	public void Remove()
	{
		if( body )
			body.SetActive(false);

		gameObject.SetActive( false );
	}

	public float GetDmg()
	{
		return enemy.fDamage;
	}
	
	public bool GetBlockable()
	{
		if( bCanBlock == false )
			return false;
		
		return true;
	}
}
