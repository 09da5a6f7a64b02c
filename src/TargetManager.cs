/*
 * Flashes target marks on an enemy's head, body and lower part when this trigger touches an
 * enemy's head collider, but only if bTargetOption is on. The three marks start invisible. Each
 * flash sets one mark to full alpha and tweens it back to 0 over 0.6 seconds. Parts with armor get
 * no mark, and neither does a shield enemy's shielded position.
 */
using UnityEngine;

public class TargetManager : MonoBehaviour {

	public bool					bTargetOption;
	public GameObject			target;
	public UISprite				targetTop;
	public UISprite				targetMid;
	public UISprite				targetLow;

	/// <summary>
	/// -1 means no shield; 0, 1 and 2 match the head, body and lower checks in OnTriggerEnter2D.
	/// </summary>
	private int					nShieldPos = -1;

	// Use this for initialization
	void Awake () 
	{
		target = null;
		targetTop.alpha = 0f;
		targetMid.alpha = 0f;
		targetLow.alpha = 0f;
	}

	void Update()
	{
	}

	#region myMethod

	void ShowTargetMark(BodyPart.BODY_PART part)
	{
		UISprite sp = null;
		
		if (part == BodyPart.BODY_PART.Head)
		{
			sp = targetTop;
		}
		else if (part == BodyPart.BODY_PART.Body)
		{
			sp = targetMid;
		}
		else
		{
			// Any part other than Head or Body uses the lower mark.
			sp = targetLow;
		}
		
		sp.alpha = 1f;
		TweenAlpha.Begin(sp.gameObject, 0.6f, 0f);
	}

	#endregion

	void OnCollisionEnter2D (Collision2D coll)
	{
	}
	
	void OnCollisionExit2D (Collision2D coll)
	{
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (!bTargetOption)
			return;

		if (other.tag == "Enemy")
		{
			Enemy enemy = other.gameObject.GetComponent<Enemy> ();

			// Only colliders reached through a BodyPart are handled. A collider that carries Enemy
			// directly returns at once, and so does any part other than the head.
			if (enemy == null)
			{
				BodyPart body = other.gameObject.GetComponent<BodyPart>();

				if (body.partType != BodyPart.BODY_PART.Head)
					return;

				enemy = body.GetEnemy();

				if (enemy.monType == Defines.MON_TYPE.ShieldFix || enemy.monType == Defines.MON_TYPE.ShieldMove)
				{
					nShieldPos = enemy.nAtkWhere;
				}
				else
				{
					nShieldPos = -1;
				}
			}
			else return;

			//Enemy의 하트 파츠들이 피격되었나 체크 한다.
			if (!enemy.headPart.bArmor) 
			{
				// For example, a shield enemy with nAtkWhere 1 skips the body mark but still
				// flashes the head and lower marks if those parts have no armor.
				if (nShieldPos != 0)
				{
					ShowTargetMark(enemy.headPart.partType);
				}
			}
			
			if (!enemy.bodyPart.bArmor) 
			{
				if (nShieldPos != 1)
				{
					ShowTargetMark(enemy.bodyPart.partType);
				}
			}
			
			if (!enemy.underPart.bArmor) 
			{
				if (nShieldPos != 2)
				{
					ShowTargetMark(enemy.underPart.partType);
				}
			}

			
		}
	}

	void OnTriggerExit2D (Collider2D other)
	{
	}
}
