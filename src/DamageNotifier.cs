/*
 * Shows floating combat text. Awake hides the label and records its starting colour. Begin shows
 * the label again, writes the text in a colour chosen by category, places it at the screen point
 * that matches a world position, and launches it along a rigidbody path chosen by the notifier
 * type. Update watches the deadline that Begin sets; once it passes, Update fades the label over
 * fEaseOutTime and then deactivates the object. The two Begin overloads differ in how they build
 * the text and in the force factor of the bounceG path.
 */
using UnityEngine;

public class DamageNotifier : MonoBehaviour {
	
	public Defines.NotifierType type;

	public float fShowTime;
	public float fEaseOutTime;

	public float fSpeed;

	public Vector2 vDir;

	public Color greenColor;
	public Color goldColor;
	public Color dmgColor;

	/// <summary>
	/// Time, in seconds since level load, when the fade starts; 0 means no fade is pending.
	/// </summary>
	private float fEOStartTime;

	private UILabel text;

	private Color oriColor;

	Vector3 vPosition = new Vector3();

	/// <summary>
	/// Cleared and refilled on each Begin instead of creating a new builder each time.
	/// </summary>
	System.Text.StringBuilder sb = new System.Text.StringBuilder (10);

	/// <summary>
	/// Target scale for the highlight pop: 30% larger in x and y.
	/// </summary>
	private Vector3 vHlScale = new Vector3 (1.3f, 1.3f, 1);

	void Awake () 
	{
		// Starts hidden; the object only appears when Begin activates it.
		gameObject.SetActive (false);
		text = gameObject.GetComponent<UILabel> ();
		oriColor = text.color;
	}

	// Update is called once per frame
	void Update () 
	{
		// The > 0 check skips frames when no fade is pending. Setting the value back to 0 starts
		// the fade only once per Begin.
		if (fEOStartTime < Time.timeSinceLevelLoad && fEOStartTime > 0) 
		{
			fEOStartTime = 0;

			TweenAlpha.Begin (gameObject, fEaseOutTime, 0);
			
			// Deactivation waits as long as the fade, so the object hides just as its alpha
			// reaches 0.
			Invoke ("Sleep", fEaseOutTime);
		}
	}

	void Sleep()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows strValue exactly as given, with no sign added. The category only picks the colour, and
	/// a category not listed here keeps oriColor.
	/// </summary>
	public void Begin(Vector2 vPos, string strValue, Defines.NotifierType nType, Defines.NotifierCate nCate, bool bHighlight) 
	{
		gameObject.SetActive (true);
		
		//alpha를 더해 처리합니다.
		text.alpha = 1;
		
		Color c = oriColor;
		
		// Scale and alpha are reset because a previous highlight tween or fade may have changed
		// them.
		gameObject.transform.localScale = Vector3.one;
		
		sb.Remove (0, sb.Length);
		sb.Append (strValue);
	
		text.text = sb.ToString();
			
		switch (nCate) 
		{
		case Defines.NotifierCate.Cate_Dmg:
		case Defines.NotifierCate.Cate_DmgEnemy:
				c = dmgColor;
				break;
			case Defines.NotifierCate.Cate_Gold:
				c = goldColor;
				break;
			case Defines.NotifierCate.Cate_Heal:
				c = greenColor;
				break;
		}
			
		// Highlighted text starts white with a white shadow, then tweens to the category colour
		// while growing to vHlScale over 0.3 seconds.
		if (bHighlight)
		{
			text.effectColor = Color.white;
			text.effectStyle = UILabel.Effect.Shadow;

			text.color = Color.white;
			
			TweenColor.Begin (gameObject, 0.3f, c);
			TweenScale.Begin(gameObject, 0.3f, vHlScale);
		}
		else
		{
			// Only bounceG removes the effect style, and only when the text is not highlighted;
			// otherwise the label keeps its previous effectStyle.
			if (nType == Defines.NotifierType.Type_bounceG) {
				text.effectStyle = UILabel.Effect.None;
			}

			text.color = c;
		}
			
		//계산.
		vPosition = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vPos));

		vPosition.z = 0;
		gameObject.transform.position = vPosition;
		
		// Clears any motion left from the previous use before the new path is applied.
		gameObject.rigidbody2D.velocity = Vector2.zero;
		
		switch(nType)
		{
			case Defines.NotifierType.Type_bounceL:
			{
					// Normalizing keeps the launch speed at fSpeed in any direction: (-1, 1)
					// becomes about (-0.707, 0.707).
					vDir = -Vector2.right + Vector2.up;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0;
					gameObject.rigidbody2D.velocity = vDir * fSpeed;
			}
				break;
			case Defines.NotifierType.Type_bounceLG:
			{
					vDir = -Vector2.right + Vector2.up * 2;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0.3f;
					gameObject.rigidbody2D.velocity = vDir;
					gameObject.rigidbody2D.velocity = vDir * fSpeed;
			}
				break;
			case Defines.NotifierType.Type_bounce:
			{
					vDir = Vector2.right + Vector2.up;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0;
					// Bounce types push with a force of ten times fSpeed instead of setting a
					// velocity, so the resulting speed also depends on the body's mass.
					gameObject.rigidbody2D.AddForce(vDir * fSpeed * 10);
			}
				break;
			case Defines.NotifierType.Type_bounceG:
			{
					vDir = Vector2.right + Vector2.up * 2;
					vDir.Normalize();
					
					// A gravity scale of 0.3 makes the text arc up and then fall back slowly.
					gameObject.rigidbody2D.gravityScale = 0.3f;
					gameObject.rigidbody2D.velocity = vDir;
					gameObject.rigidbody2D.AddForce(vDir * fSpeed * 10);
			}
				break;
			case Defines.NotifierType.Type_upward:
			{
					vDir = Vector2.up;
					
					gameObject.rigidbody2D.gravityScale = 0;
					// Upward text rises at a fifth of fSpeed with no gravity.
					gameObject.rigidbody2D.velocity = vDir * fSpeed * 0.2f;
			}
				break;
		}
		
		// Arms the fade that Update starts after fShowTime seconds.
		fEOStartTime = Time.timeSinceLevelLoad + fShowTime;
	}

	/// <summary>
	/// Writes fValue as a whole number with a forced sign. Damage becomes negative; gold and heal
	/// become positive with a leading plus. For example, 12.7 as heal shows "+12" and as damage
	/// shows "-12", since the int cast drops the fraction. A category not listed leaves the label
	/// text unchanged.
	/// </summary>
	public void Begin(Vector2 vPos, float fValue, Defines.NotifierType nType, Defines.NotifierCate nCate, bool bHighlight) 
	{
		gameObject.SetActive (true);
		
		//alpha를 더해 처리합니다.
		text.alpha = 1;
		
		Color c = oriColor;
		
		gameObject.transform.localScale = Vector3.one;
		
		sb.Remove (0, sb.Length);

		switch (nCate) {
		case Defines.NotifierCate.Cate_DmgEnemy:
				if (fValue > 0)
					fValue = -fValue;
				
				sb.Append((int)fValue);
				
				text.text = sb.ToString();
				
				c = dmgColor;
				break;
		case Defines.NotifierCate.Cate_Dmg:
				if (fValue > 0)
					fValue = -fValue;
				
				sb.Append((int)fValue);
				
				text.text = sb.ToString();
				
				c = dmgColor;
				break;
			case Defines.NotifierCate.Cate_Gold:
				if (fValue < 0)
					fValue = -fValue;
				
				sb.Append('+');
				sb.Append((int)fValue);
				
				text.text = sb.ToString();
				
				c = goldColor;
				break;
			case Defines.NotifierCate.Cate_Heal:
				if (fValue < 0)
					fValue = -fValue;
				
				sb.Append('+');
				sb.Append((int)fValue);				
				
				text.text = sb.ToString();
				
				c = greenColor;
				break;
		}
		
		if (bHighlight)
		{
			text.effectColor = Color.white;
			text.effectStyle = UILabel.Effect.Shadow;

			text.color = Color.white;
			
			TweenColor.Begin (gameObject, 0.3f, c);
			TweenScale.Begin(gameObject, 0.3f, vHlScale);
		}
		else
		{
			if (nType == Defines.NotifierType.Type_bounceG) {
				text.effectStyle = UILabel.Effect.None;
			}

			text.color = c;
		}
		
		//계산.
		vPosition = Defines.MyProfile.g_manager.m_UICam.ViewportToWorldPoint(Defines.MyProfile.g_manager.m_cam.WorldToViewportPoint(vPos));

		vPosition.z = 0;
		gameObject.transform.position = vPosition;
		
		gameObject.rigidbody2D.velocity = Vector2.zero;
		
		switch(nType)
		{
			case Defines.NotifierType.Type_bounceL:
			{
					vDir = -Vector2.right + Vector2.up;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0;
					gameObject.rigidbody2D.velocity = vDir * fSpeed;
			}
				break;
			case Defines.NotifierType.Type_bounceLG:
			{
					vDir = -Vector2.right + Vector2.up * 2;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0.3f;
					gameObject.rigidbody2D.velocity = vDir;
					gameObject.rigidbody2D.velocity = vDir * fSpeed;
			}
				break;
			case Defines.NotifierType.Type_bounce:
			{
					vDir = Vector2.right + Vector2.up;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0;
					gameObject.rigidbody2D.AddForce(vDir * fSpeed * 10);
			}
				break;
			case Defines.NotifierType.Type_bounceG:
			{
					vDir = Vector2.right + Vector2.up * 2;
					vDir.Normalize();
					
					gameObject.rigidbody2D.gravityScale = 0.3f;
					gameObject.rigidbody2D.velocity = vDir;
					// This overload pushes with twelve times fSpeed, where the string overload
					// uses ten.
					gameObject.rigidbody2D.AddForce(vDir * fSpeed * 12);
			}
				break;
			case Defines.NotifierType.Type_upward:
			{
					vDir = Vector2.up;
					
					gameObject.rigidbody2D.gravityScale = 0;
					gameObject.rigidbody2D.velocity = vDir * fSpeed * 0.2f;
			}
				break;
		}
		
		fEOStartTime = Time.timeSinceLevelLoad + fShowTime;
	}
}
