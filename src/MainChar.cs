/*
 * Keeps a seated character animated, blending back to Sit whenever nothing plays and blending
 * SitIdle at random intervals.
 */
using UnityEngine;

public class MainChar : MonoBehaviour {

    SmoothMoves.BoneAnimation anim;
    private float nextIdleTime;

	void Awake () {
        anim = this.gameObject.GetComponent<SmoothMoves.BoneAnimation>();
        anim.Blend("Sit");
	}
	
	// Update is called once per frame
	void Update () {

        if (!anim.isPlaying)
        {
            anim.Blend("Sit");
        }

        if (nextIdleTime < Time.timeSinceLevelLoad)
        {
            anim.Blend("SitIdle");
            SetNextIdleTime();
        }
	
	}

    void SetNextIdleTime()
    {
        // Schedules the next idle 6 to 12 seconds ahead; the first idle plays almost at once
        // because the field starts at zero.
        nextIdleTime = Random.Range(6f, 12f) + Time.timeSinceLevelLoad;
    }
}
