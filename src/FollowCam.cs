/*
 * Keeps the camera at a fixed offset (deltaX, deltaY) from a target every frame. It clamps y to at
 * least minY, unless bDontY holds y at the height computed in Awake. Following pauses while
 * bFollow is false or target is null; Awake, though, reads target without a check.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour {
    public bool bFollow = true;

    public bool bDontY;
    public GameObject target;
    public float deltaX = 12.0f; 
    public float deltaY = 3.0f;
    public float minY = 3.0f;

    public float itrpY;
    public float itrpDuration;

    float velocity = 0;
    float itrpStartTime = 0;

    float targetY;

    Vector3 pos = new Vector3();

    void Awake()
    {
        pos.x = target.transform.position.x + deltaX;
        pos.y = target.transform.position.y + deltaY;
        // The camera keeps its own z, so only x and y track the target.
        pos.z = transform.position.z;
    }

	// Update is called once per frame
	void Update ()
    {
	    if( target != null && bFollow )
        {
            float target_Y = target.transform.position.y + deltaY;
            // targetY and itrpStartTime are refreshed only when the target's height moves by more
            // than 0.05, and the position below does not read them.
            if (Mathf.Abs( target_Y - targetY) > 0.05f)
            {
                targetY = target.transform.position.y + deltaY;
                itrpStartTime = Time.timeSinceLevelLoad;
            }

            itrpY = target.transform.position.y + deltaY;

            pos.x = target.transform.position.x + deltaX;

            if (!bDontY)
            {
                pos.y = itrpY;
                if (pos.y < minY)
                    pos.y = minY;
            }

            gameObject.transform.position = pos;
        }
    }
}
