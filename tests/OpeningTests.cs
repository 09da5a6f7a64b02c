/*
 * Plays scene 0, the logo: its sound at the saved SFX volume, a 1.5-second fade in, a hold, a fade
 * out, then scene 1, with the grade mark only when bNaver is set.
 */
using UnityEngine;
using Xunit;

public class OpeningTests : GameTest
{
	[Fact]
	public void LogoFadesInHoldsFadesOutThenMenu()
	{
		PlayerPrefs.SetFloat("SfxVolume", 0.3f);
		Host.Start(0);
		Assert.Contains("sound logo volume 0.3", output.ToString());
		Assert.Contains("texture tex: alpha 0", Screen());
		Assert.DoesNotContain("gradeTex", Screen());
		Run("wait 1.5");
		Assert.Contains("texture tex: alpha 1", Screen());
		Run("wait 2");
		Assert.Contains("texture tex: alpha 0.5", Screen());
		Assert.Contains("scene 1 loaded", Run("wait 0.6"));
	}

	[Fact]
	public void GradeMarkOnlyInNaverEdition()
	{
		Defines.MyProfile.bNaver = true;
		Host.Start(0);
		Assert.Contains("texture gradeTex", Screen());
	}
}
