// Stand-in for the 2D Toolkit animation clip: a blank clip with a name and a fixed length.
public class tk2dSpriteAnimationClip
{
	/// <summary>Every blank clip lasts this long, in scaled seconds.</summary>
	public const float fLength = 0.5f;

	public string name;

	public tk2dSpriteAnimationClip(string name) { this.name = name; }
}
