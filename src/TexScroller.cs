/*
 * Scrolls a mesh's texture sideways by shifting every UV each frame by the global speed times
 * fModifier times frame time.
 */
using UnityEngine;

public class TexScroller : MonoBehaviour {
	private Mesh mesh;
	public float fModifier = 0.01f;
	Vector2 vUv = new Vector2(0, 0);
	float fAccum = 0;

	void Awake () {
		MeshFilter mFilter = gameObject.GetComponent<MeshFilter>();

		if( mFilter )
			mesh = mFilter.mesh;
	}
	
	// Update is called once per frame
	void Update () {
		SwapUV ();
	}

	void SwapUV()
	{
		// For example, speed 10, modifier 0.01 and a 1/60 s frame shift the UVs about 0.00167 per
		// frame.
		vUv.x = Defines.MyProfile.fSpeed * fModifier * Time.deltaTime;
		
		// Mesh.uv returns a copy, so the shifted array must be assigned back.
		Vector2[] tempUVs = mesh.uv;
		
		for (int i=0; i<tempUVs.Length; i++)
		{
			tempUVs[i] += vUv;
		}
		
		mesh.uv = tempUVs;
	}
}
