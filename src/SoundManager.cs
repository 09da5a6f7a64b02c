/*
 * Registers itself in a global profile slot on Awake and starts the background music. It plays or
 * stops effect sounds by their index in arrSound, and turns a looping swing sound on or off.
 * Volumes come from the profile's settings.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioSource	bgm;

	public AudioSource  loopSwing;
		
	public Defines.SoundObj[]	arrSound = new Defines.SoundObj[10];

	void Awake()
	{
		Defines.MyProfile.gSoundManager = this;

		PlayBgm ();
	}
	
	public void PlaySound(int nId)
	{
		// nId must be from 0 to arrSound.Length - 1, which is ten slots by default; any other
		// value throws.
		arrSound[nId].Play();
	}
	
	public void PlaySound(int nId, bool bLoop)
	{
		arrSound[nId].Play(bLoop);
	}
	
	public void Stop(int nId)
	{
		arrSound[nId].Stop();
	}
	
	public void PlayBgm()
	{
		if (bgm != null)
		{
			bgm.volume = Defines.MyProfile.BgmMgr.bgmVolume;
			bgm.Play();
		}
	}

	public void PlayLoopSwing(bool bPlay)
	{
		if (loopSwing != null)
		{
			if (bPlay)
			{
				loopSwing.volume = Defines.MyProfile.BgmMgr.soundVolume;
				loopSwing.loop = true;
				loopSwing.Play();
			}
			else
			{
				loopSwing.Stop();
			}
		}
	}
}
