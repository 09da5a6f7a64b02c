/*
 * Plays an intro splash: Awake sets up sound and starts fading the texture from hideColor to
 * ShowColor, Update blends each frame, and timed Invoke calls reverse the fade and then load the
 * next scene. Awake and FadeOut set the colors, start time and duration that Update reads.
 */
using UnityEngine;

public class OpeningScene : MonoBehaviour
{
    public float        fadeInDuration;
    public float        showDuration;
    public float        fadeOutDuration;
    public UITexture    tex;
    public UITexture    gradeTex;
    public Color        ShowColor;
    public Color        hideColor;
    public Defines.SoundObj ciSound;

    private Color       fromColor;
    private Color       toColor;
    private float       startTime;
    private float       divideValue;

    void Awake()
    {
        // Integer division rounds first, so a 1920 width gives 1920 / 16 * 10 = 1200 and a 1000
        // width gives 62 * 10 = 620.
        Screen.SetResolution(Screen.width, Screen.width / 16 * 10, true, 60);
        Defines.MyProfile.BgmMgr.Init();
        Defines.MyProfile.BgmMgr.soundVolume = 1f;

        if (Defines.MyProfile.bNaver)
        {
            gradeTex.gameObject.SetActive(true);
        }
        else
        {
            gradeTex.gameObject.SetActive(false);
        }

        if (PlayerPrefs.HasKey("SfxVolume") == true)
        {
            Defines.MyProfile.BgmMgr.ChangeSFXVolume(PlayerPrefs.GetFloat("SfxVolume"));
        }

        if (PlayerPrefs.HasKey("BgmVolume") == true)
        {
            Defines.MyProfile.BgmMgr.ChangeBGMVolume(PlayerPrefs.GetFloat("BgmVolume"));
        }

        this.ciSound.Play();

        this.fromColor      = this.hideColor;
        this.toColor        = this.ShowColor;
        this.startTime      = Time.time;
        this.divideValue    = this.fadeInDuration;

        // Both timers start here, so FadeOut fires when the fade-in and hold end, and GoMain fires
        // after the fade-out as well.
        Invoke("FadeOut", this.fadeInDuration + this.showDuration);
        Invoke("GoMain", this.fadeInDuration + this.showDuration + this.fadeOutDuration);
    }

    void Update()
    {
        // Lerp clamps the fraction to 0..1, so the color stays at toColor once the phase's
        // duration has passed.
        this.tex.color = Color.Lerp(this.fromColor, this.toColor, (Time.time - this.startTime) / this.divideValue);
    }

    public void FadeOut()
    {
        this.fromColor      = this.ShowColor;
        this.toColor        = this.hideColor;
        this.startTime      = Time.time;
        this.divideValue    = this.fadeOutDuration;
    }

    public void GoMain()
    {
        // Loads the scene at build index 1.
        Application.LoadLevel(1);
    }
}
