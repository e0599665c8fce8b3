/*
 * Wraps PlayerPrefs as integer settings for level, high score, coins, music, sound and remote
 * bombs, with each getter and setter pair sharing one key constant. Awake publishes the first
 * instance as instance and, on first launch, writes defaults.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{


    public static GameController instance;
    private const string LEVEL_STAGE = "LevelNo";
    private const string HIGHSCORE = "HighScore";
    private const string COINS = "Coins";
    private const string MUSIC = "music";
    private const string SOUND = "sound";
    private const string REMOTEBOMB = "remotebomb";

    public int CoinCounter = 0;

    private void Awake()
    {
        // Only the first instance is stored; later ones keep running but are not reachable through
        // instance.
        if (instance == null)
        {
            instance = this;
        }

        IsTheGameStartedforFirsttime();
    }

    private void IsTheGameStartedforFirsttime()
    {
        // The marker key only exists after this block runs, so defaults are written once per
        // PlayerPrefs store; here only its presence is checked.
        if (!PlayerPrefs.HasKey("IsTheGameStartedforFirsttime"))
        {

            PlayerPrefs.SetInt(HIGHSCORE, 0);
            PlayerPrefs.SetInt(COINS, 0);
            // Music and sound start at 1, the other keys at 0.
            PlayerPrefs.SetInt(MUSIC, 1);
            PlayerPrefs.SetInt(SOUND, 1);
            PlayerPrefs.SetInt(REMOTEBOMB, 0);

            PlayerPrefs.SetInt("IsTheGameStartedforFirsttime", 0);
        }
    }
    void Update()
    {
    }



    public void SetSelectedLevel(int level)
    {
        PlayerPrefs.SetInt(LEVEL_STAGE, level);
    }
    public int GetSelectedLevel()
    {
        // LEVEL_STAGE gets no first-run default, so until SetSelectedLevel runs this returns
        // PlayerPrefs' fallback of 0.
        return PlayerPrefs.GetInt(LEVEL_STAGE);
    }
    public void SetHighScores(int score)
    {
        PlayerPrefs.SetInt(HIGHSCORE, score);
    }
    public int GetHighScores()
    {
        return PlayerPrefs.GetInt(HIGHSCORE);
    }
    public void SetCoinsHighScores(int coin)
    {


        PlayerPrefs.SetInt(COINS, coin);
    }

    public int GetCoinsHighScores()
    {
        return PlayerPrefs.GetInt(COINS);
    }

    public void setMusic(int music)
    {
        PlayerPrefs.SetInt(MUSIC, music);

    }
    public int getMusic()
    {
        return PlayerPrefs.GetInt(MUSIC);
    }

    public void setSound(int sound)
    {
        PlayerPrefs.SetInt(SOUND, sound);


    }
    public int getSound()
    {
        return PlayerPrefs.GetInt(SOUND);
    }

    public void setRemoteBombCounter(int RemoteBomb)
    {
        PlayerPrefs.SetInt(REMOTEBOMB, RemoteBomb);


    }
    public int getRemoteBombCounter()
    {
        return PlayerPrefs.GetInt(REMOTEBOMB);
    }


}
