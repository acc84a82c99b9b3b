/*
 * Binds settings toggles to the vibrate, music and sound flags on the gameplay singleton and saves
 * them in PlayerPrefs, where a missing key reads as 1 (on). Each toggle is inverted: isOn means
 * the feature is off. Start registers the listeners, loads the saved flags, then sets the toggles
 * silently. The sound and music listeners also request an interstitial ad, and the music listener
 * stops or resumes background music.
 */
using UnityEngine;
using UnityEngine.UI;


public class SettingsBar : MonoBehaviour
{
    public Toggle togSetting;
    public Toggle togVibrate;
    public Toggle togMusic;
    public Toggle togSound;
   
    void Start()
    {
        togSetting.onValueChanged.AddListener(SetingChange);
        togVibrate.onValueChanged.AddListener(VibrateChange);
        togMusic.onValueChanged.AddListener(MusicChange);
        togSound.onValueChanged.AddListener(SoundChange);

        SCR_Gameplay.instance.isVibrate = PlayerPrefs.GetInt("vibrate", 1) > 0;
        SCR_Gameplay.instance.isMusicOn = PlayerPrefs.GetInt("music", 1) > 0;
        SCR_Gameplay.instance.isSoundOn = PlayerPrefs.GetInt("sound", 1) > 0;

        // This one is set with notification, but its listener does nothing.
        togSetting.isOn = true;
        // Toggles are inverted: isOn means the feature is off. Set without firing the listeners
        // added above, so no ad is shown and the music is not switched.
        togVibrate.SetIsOnWithoutNotify(!SCR_Gameplay.instance.isVibrate);
        togMusic.SetIsOnWithoutNotify(!SCR_Gameplay.instance.isMusicOn);
        togSound.SetIsOnWithoutNotify(!SCR_Gameplay.instance.isSoundOn);
    }

    void SetingChange(bool isOn)
    {
    }

    void SoundChange(bool isOn)
    {
        SCR_Gameplay.instance.isSoundOn = !isOn;
        // Stores 1 when sound is on and 0 when it is off, matching the read in Start.
        PlayerPrefs.SetInt("sound", !SCR_Gameplay.instance.isSoundOn ? 0 : 1);
        YAdsController.ShowInsert(1, "声音开关插屏");
    }

    void MusicChange(bool isOn)
    {
        SCR_Gameplay.instance.isMusicOn = !isOn;
        PlayerPrefs.SetInt("music", !SCR_Gameplay.instance.isMusicOn ? 0 : 1);
        YAdsController.ShowInsert(1, "声音开关插屏");
        if (!SCR_Gameplay.instance.isMusicOn)
        {
            // Turning music off stops an existing track; turning it on resumes an existing track,
            // or starts one through playBGMusic when there is none.
            if (AudioUtility.GetMusic().curBgMusic != null)
                AudioUtility.GetMusic().curBgMusic.Stop();
        }
        else
        {
            if (AudioUtility.GetMusic().curBgMusic != null)
                AudioUtility.GetMusic().curBgMusic.Play();
            else
                AudioUtility.GetMusic().playBGMusic();
        }
    }

    void VibrateChange(bool isOn)
    {
        SCR_Gameplay.instance.isVibrate = !isOn;
        PlayerPrefs.SetInt("vibrate", !SCR_Gameplay.instance.isVibrate ? 0 : 1);
    }

}
