// Stand-in for the 2D Toolkit sprite component: only its tint colour, which the game reads and fades.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;
}
