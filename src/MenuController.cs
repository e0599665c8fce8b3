/*
 * Drives the main menu's buttons, panels and settings group. Start restores the music and sound
 * button sprites and loads the high score, and Update keeps the displayed total in step and
 * handles Escape. Opening the information, more-games or exit panel hides the play, more-games,
 * title and settings controls, and the matching close method shows them again. The settings toggle
 * slides the information, sound and music buttons in or out through staggered real-time
 * coroutines. Music and sound preferences are read and written as 0 or 1 through
 * GameController.instance, so that singleton and SoundManager.instance must exist before Start or
 * any button press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{

    /// <summary>
    /// Only the first MenuController to wake is assigned here; later ones keep running but are not
    /// reachable through this field.
    /// </summary>
    public static MenuController instance;
    [HideInInspector]
    public LevelManager Manager;
    public GameObject ExitPanel,GamePlayButton,GameTitleText,InformationPanel, MoreGameOptionPanel, MoreGameButton;
    [SerializeField]
    Button MusicButton, SoundButton;
    [SerializeField]
    Sprite[] MusicButtonSprite, SoundButtonSprite;
    public Toggle setting;
    [SerializeField]
    Animator musicAnim, soundAnim, infoAnim;
    /// <summary>
    /// True while the information or more-games panel is shown; Update then ignores Escape, so
    /// those panels close only through their own buttons.
    /// </summary>
    bool IsOtherPanelOpen;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        musicAnim.Play("MusicIdleAnim");
        soundAnim.Play("SoundIdleAnim");
        infoAnim.Play("InformationIdleAnim");
        // The stored preference is used directly as the array index, so 1 picks the second sprite
        // and each array needs an entry for every value the preference can hold.
        MusicButton.GetComponent<Image>().sprite = MusicButtonSprite[GameController.instance.getMusic()];
        SoundButton.GetComponent<Image>().sprite = SoundButtonSprite[GameController.instance.getSound()];
        UIManager.Score = GameController.instance.GetHighScores();
    }

    void Update()
    {
        // This is recomputed every frame, so changes to either score part show up without any
        // explicit refresh.
        UIManager.MainScore = UIManager.Score + UIManager.LevelScore;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (IsOtherPanelOpen == false)
            {
                // If the settings group is expanded, Escape collapses it. With a delay of 0.1,
                // sound animates off after 0.15s and the information button after 0.3s of real
                // time.
                if (setting.isOn == true)
                {
                    StartCoroutine(WaitSoundOffCoroutine(0.1f));
                    StartCoroutine(WaitMusicOffCoroutine(0.1f));
                    setting.isOn = false;
                }
                else
                {
                    // Otherwise Escape opens the exit confirmation and hides the main controls,
                    // which ExitNo shows again.
                    setting.isOn = false;
                    ExitPanel.SetActive(true);
                    setting.gameObject.SetActive(false);
                    MoreGameButton.SetActive(false);
                    GamePlayButton.SetActive(false);
                    GameTitleText.SetActive(false);
                }
            }
        }
    }

    public void GamePlay()
    {
        if (GameController.instance.getSound() == 1)
        {
            SoundManager.instance.ButtonClick.Play();
        }
        // The interstitial request is made before the scene load starts in the same call.
        InterstitialAdForPlay.instance.ShowInterstitial(0);
        LoadLevel();
    }
    public void LoadLevel()
    {
        Application.LoadLevel("GameScene");
    }
    public void InforMationPanelOpen()
    {
        if (GameController.instance.getSound() == 1)
        {
            SoundManager.instance.ButtonClick.Play();
        }
        IsOtherPanelOpen = true;
        InformationPanel.SetActive(true);
        setting.isOn = false;
        setting.gameObject.SetActive(false);
        GamePlayButton.SetActive(false);
        MoreGameButton.SetActive(false);
        GameTitleText.SetActive(false);
    }
    public void InforMationPanelClose()
    {
        if (GameController.instance.getSound() == 1)
        {
            SoundManager.instance.ButtonClick.Play();
        }
        IsOtherPanelOpen = false;
        InformationPanel.SetActive(false);
        setting.gameObject.SetActive(true);
        GamePlayButton.SetActive(true);
        MoreGameButton.SetActive(true);
        GameTitleText.SetActive(true);
    }

    public void ExitYes()
    {
        if (GameController.instance.getSound() == 1)
        {
            SoundManager.instance.ButtonClick.Play();
        }
        Application.Quit();
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.example.arcadegame");
    }

    public void ExitNo()
    {
        if (GameController.instance.getSound() == 1)
        {
            SoundManager.instance.ButtonClick.Play();
        }
        ExitPanel.SetActive(false);
        setting.gameObject.SetActive(true);
        GameTitleText.SetActive(true);
        MoreGameButton.SetActive(true);
        GamePlayButton.SetActive(true);
    }

    /// <summary>
    /// The open branch plays the information animation at once, sound after time+0.05s and music
    /// after time+0.2s. The close branch runs the same steps in reverse: music at once, sound after
    /// time+0.05s, information after time+0.2s. With time 0.3, the last step runs at 0.5s and makes
    /// the toggle interactable again.
    /// </summary>
    public void OpenSettingOnOff(float time)
    {
        SoundManager.instance.ButtonClick.Play();
        if (setting.isOn == true)
        {
            setting.interactable = false;
            // The toggle component stays disabled until WaitForSettingButtonEnable re-enables it
            // 0.9s later, which blocks the toggle while the opening animations run.
            setting.enabled = false;
            infoAnim.Play("InformationOnAnimation");

            StartCoroutine(WaitSoundCoroutine(time));
            StartCoroutine(WaitMusicCoroutine(time));
            StartCoroutine(WaitForSettingButtonEnable());
        }
        else
        {
            setting.interactable = false;
            musicAnim.Play("MusicOnAnimationOff");
            StartCoroutine(WaitSoundOffCoroutine(time));
            StartCoroutine(WaitMusicOffCoroutine(time));
        }
    }

    public void MusicOnOff()
    {
        SoundManager.instance.ButtonClick.Play();
        // This flips only between 0 and 1. Any other stored value is left unchanged and is still
        // used as the sprite index below.
        if (GameController.instance.getMusic() == 0)
        {
            GameController.instance.setMusic(1);
        }
        else if (GameController.instance.getMusic() == 1)
        {
            GameController.instance.setMusic(0);
        }

        MusicButton.GetComponent<Image>().sprite = MusicButtonSprite[GameController.instance.getMusic()];
    }
    public void SoundOnOff()
    {
        SoundManager.instance.ButtonClick.Play();
        if (GameController.instance.getSound() == 0)
        {
            GameController.instance.setSound(1);
        }
        else if (GameController.instance.getSound() == 1)
        {
            GameController.instance.setSound(0);
        }

        SoundButton.GetComponent<Image>().sprite = SoundButtonSprite[GameController.instance.getSound()];
    }

    public void MoreGameOption()
    {
        SoundManager.instance.ButtonClick.Play();
        IsOtherPanelOpen = true;
        setting.isOn = false;
        MoreGameOptionPanel.SetActive(true);
        setting.gameObject.SetActive(false);
        GamePlayButton.SetActive(false);
        MoreGameButton.SetActive(false);
        GameTitleText.SetActive(false);
    }
    public void GameLinkOpen(string LinkUrl)
    {
        Application.OpenURL(LinkUrl);
    }
    public void MoreGameOptionPanelClose()
    {
        SoundManager.instance.ButtonClick.Play();
        IsOtherPanelOpen = false;
        MoreGameOptionPanel.SetActive(false);
        setting.gameObject.SetActive(true);
        GamePlayButton.SetActive(true);
        MoreGameButton.SetActive(true);
        GameTitleText.SetActive(true);
    }
    IEnumerator WaitSoundCoroutine(float time)
    {
        yield return StartCoroutine(MyCoroutine.WaitForRealSeconds(time + 0.05f));
        soundAnim.Play("SoundOnAnimation");

    }

    IEnumerator WaitMusicCoroutine(float time)
    {
        yield return StartCoroutine(MyCoroutine.WaitForRealSeconds(time + 0.2f));
        musicAnim.Play("MusicOnAnimation");
        setting.interactable = true;

    }
    IEnumerator WaitSoundOffCoroutine(float time)
    {
        yield return StartCoroutine(MyCoroutine.WaitForRealSeconds(time + 0.05f));
        soundAnim.Play("SoundOnAnimationOff");

    }

    IEnumerator WaitMusicOffCoroutine(float time)
    {
        yield return StartCoroutine(MyCoroutine.WaitForRealSeconds(time + 0.2f));
        infoAnim.Play("InformationOnAnimationOff");
        setting.interactable = true;

    }

    IEnumerator WaitForSettingButtonEnable()
    {
        // This waits on scaled game time, unlike the other coroutines here, so it depends on
        // Time.timeScale not being 0.
        yield return new WaitForSeconds(0.9f);
        setting.enabled = true;
    }
}


public static class MyCoroutine
{
    /// <summary>
    /// This waits on real time and yields once per frame, so it still finishes when Time.timeScale
    /// is 0. With a time of 0 or less it ends without yielding.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
            yield return null;
    }
}
