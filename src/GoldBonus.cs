/*
 * A gold pickup that pays out gold scaled by how hard the shield struck it, then flies off and
 * fades before destroying itself. Awake fixes the base payout from the enemy level, the shield
 * collision reads and resets the player's fShieldDelta, and Update fades the coin and removes it
 * once far from the camera.
 */
using UnityEngine;

public class GoldBonus : MonoBehaviour {

    public int nGold;
    public int nBaseGold;
    public int nLvGold;

    public Defines.SoundObj hitSound;

    private tk2dSpriteAnimator animator;
    public float fFadeoutTime = 1.0f;
    private float fAlpha = 1.0f;
    private float fDelta = 0.0f;
    private bool bVanish = false;
    private Color color;

    private Vector3 vOffset = Vector3.right * 0.4f + Vector3.up * 0.5f;
    private Vector3 vPop = Vector3.right * 0.55f + Vector3.up * 1.2f;

    void Awake()
    {
        animator = this.gameObject.GetComponent<tk2dSpriteAnimator>();
        // Payout grows linearly with level, e.g. base 10 plus 5 per level at level 3 gives 25.
        nGold = nBaseGold + (nLvGold * Defines.MyProfile.nEnemyLv);
    }

    void Update()
    {
        if (Mathf.Abs(this.gameObject.transform.position.x - Defines.MyProfile.g_manager.m_cam.transform.position.x) > 20f) {
            Vanish();
        }

        if (bVanish) {

            // fDelta reaches 1 after fFadeoutTime seconds, taking alpha from 1 to 0; Lerp holds it
            // at 0 after that.
            fDelta += Time.deltaTime / fFadeoutTime;
            fAlpha = Mathf.Lerp(1f, 0f, fDelta);
            color = animator.Sprite.color;
            color.a = fAlpha;
            animator.Sprite.color = color;

        }
    }

    void Vanish()
    {
        Destroy(this.gameObject);
    }

    public void Pop()
    {
        this.gameObject.rigidbody2D.gravityScale = 1.1f;
        // Force is the shared pop vector times a random factor from 300 to 400.
        this.gameObject.rigidbody2D.AddForce(Defines.MyProfile.vPop * Random.Range(300f, 400f));
    }

    public void PopRight()
    {
        this.gameObject.rigidbody2D.gravityScale = 1.1f;
        this.gameObject.rigidbody2D.AddForce(Defines.MyProfile.vPopRight * Random.Range(300f, 400f));
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Shield") {

            Defines.MyProfile.g_manager.PlaySfx(Defines.BONUS_TYPE.GOLD_COIN, this.gameObject.transform.position + vOffset);

            hitSound.Play();
            animator.Play(Defines.MyProfile.gStrGlobal.strHit);

            Vector2 dir = coll.contacts[0].normal;
            dir.Normalize();

            float fPower = Defines.MyProfile.g_manager.player.fShieldDelta;
            float fTorquePow = 0f;

			// Reset right after reading so the same swing strength is not reused by a later hit.
			Defines.MyProfile.g_manager.player.fShieldDelta = 0.0f;	

            float fScale = 1.0f;
            bool bMuch = false;

            // Above 0.8 gives force 300, 1.5x gold and torque 1; above 0.3 gives 250, 1.3x and
            // 0.5; otherwise 200 and no bonus. Torque sign follows the contact normal's y.
            if(fPower > 0.8f) {
                fPower = 300f;
                fScale = 1.5f;
                if (dir.y < 0f)
                {
                    fTorquePow = -1f;
                }
                else
                {
                    fTorquePow = 1f;
                }
                bMuch = true;
                Defines.MyProfile.gSoundManager.PlaySound(10);

            }
            else if(fPower > 0.3f) {
                fPower = 250f;
                fScale = 1.3f;
                if (dir.y < 0f)
                {
                    fTorquePow = -0.5f;
                }
                else
                {
                    fTorquePow = 0.5f;
                }
                Defines.MyProfile.gSoundManager.PlaySound(9);

            }
            else {
                fPower = 200f;
                Defines.MyProfile.gSoundManager.PlaySound(8);
            }

            this.gameObject.layer = LayerMask.NameToLayer("Broken");
            this.gameObject.tag = "Broken";

            // Unfreezing rotation lets the torque below spin the coin.
            this.gameObject.rigidbody2D.fixedAngle = false;
            this.gameObject.rigidbody2D.AddForce(dir * fPower);
            this.gameObject.rigidbody2D.AddTorque(fTorquePow, ForceMode2D.Impulse);
            this.gameObject.rigidbody2D.gravityScale = 1.0f;

            // Truncates, e.g. 25 at 1.5x gives 37; the number shown is whatever AddGold returns.
            int nRealGold = (int)(nGold * fScale);

            Defines.MyProfile.g_manager.ShowDN(this.gameObject.transform.position, Defines.MyProfile.g_manager.AddGold(nRealGold), Defines.NotifierType.Type_bounce, Defines.NotifierCate.Cate_Gold, bMuch);

            bVanish = true;
            // Destruction is timed to land when the fade reaches zero alpha.
            Invoke("Vanish", fFadeoutTime);
        }
    }


}
