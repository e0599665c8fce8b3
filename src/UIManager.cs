/*
 * Runs the level's HUD and game flow: start-up, pausing, running out of time, paying to continue,
 * replaying and joystick input. Awake finds the scene's components, resets static scores and bomb
 * flags, and loads the score and level number from GameController. It then freezes time behind the
 * get-ready panel until GetReadyPanelGone resumes it and starts TimeCounter. Update rebuilds
 * MainScore from Score plus LevelScore every frame. HandleOutOfTime, subscribed to
 * TimeCounter.OutOfTime, either moves on from a bonus level or shows the out-of-time panel, from
 * which coins buy more time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour {

	public ControlTypes ControlType;
	public CNJoystick	MovementJoystick;

	/// <summary>
	/// Set in Awake to the value GameController.GetHighScores returns; this level's points go into
	/// LevelScore.
	/// </summary>
	[HideInInspector]
	public static int Score;
	[HideInInspector]
	public static int KilledEnemies;
	/// <summary>
	/// Points earned in this level; RemoteBomb adds BoxScore for each box it destroys.
	/// </summary>
	[HideInInspector]
	public static int LevelScore;

	public GameObject GetReadyPanel, DropBombButton, PauseButton, PausePanel, OutOfTimePanel;
  
	public GameObject HandPressIcon;
	public GameObject StageText;
	public Text StageCountText;

	public Text ScoreText;
	public Text HighScoreText;
	public Text LivesCount;
	public Text CoinCountText, PausePanelScoreText;

	[HideInInspector]
	public PlayerDamage 	Damage;
	[HideInInspector]
	public BombManager		BombMan;
	[HideInInspector]
	public Movement			Player;
	[HideInInspector]
	public LevelManager		Manager;
	[HideInInspector]
	public TimeCounter		timecounter;

	/// <summary>
	/// True while Escape may open the pause panel; set when play starts, after buying time or on
	/// replay, and cleared when time runs out.
	/// </summary>
	public bool IsGamePause = false;

    [HideInInspector]
    public static int MainScore;
    public static int StageCounter = 1;

    [SerializeField]
    public UnityEngine.UI.Button PauseGameButton;
    [SerializeField]
    public UnityEngine.UI.Button RemoteBombButton;
    [SerializeField]
    public UnityEngine.UI.Button BombDropButton;
    [SerializeField]
    public UnityEngine.Sprite[] BombDropButtonSprite;
    private GameObject[] DestroyAllBomb;


    public enum ControlTypes
	{
		Joystick,
	}

	void Awake()
	{
		Damage = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;
		BombMan = FindObjectOfType(typeof(BombManager)) as BombManager;
		Player = FindObjectOfType(typeof(Movement)) as Movement;
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		timecounter = FindObjectOfType(typeof(TimeCounter)) as TimeCounter;


		if (ControlType == ControlTypes.Joystick)
		{
			// JoystickMove receives every joystick movement and filters it by pause state and
			// direction.
			MovementJoystick.JoystickMovedEvent += new JoystickMoveEventHandler(JoystickMove);
		}


		Score = 0;
		LevelScore = 0;
		KilledEnemies = 0;
		Score = GameController.instance.GetHighScores();
        StageCounter = GameController.instance.GetSelectedLevel();
        if (Manager.IsBonusLevel)
        {
            Debug.Log("bonus stage");
            StageCountText.text = "BONUS LEVEL";
        }
        else
        {
            StageCountText.text = "LEVEL : " + Convert.ToString(StageCounter);
        }

        // Play stays frozen at timeScale 0 until the player dismisses the get-ready panel.
        Time.timeScale = 0;
		Manager.GamePaused = true;
        RemoteBombButton.enabled = false;
		timecounter.OutOfTime += HandleOutOfTime;
		GetReadyPanel.SetActive(true);
		HandPressIcon.SetActive(true);
		// Static fields keep their values across scene loads, so each level resets the bombing
		// type and both bomb flags here.
		BombMan.BombingType = BombManager.BombingTypes.WaitForExplosion;
        BombManager.BombExists = false;
        RemoteBombManager.BombExists = false;
        RemoteBomb.IsRemoteBombExplode = false;
	}


	void Start()
	{	
	}


    public void GetReadyPanelGone()
    {
        SoundManager.instance.ButtonClick.Play();
        GetReadyPanel.GetComponent<Animator>().Play("GetReadyPanelAnimationOff");
        Time.timeScale = 1;
        Manager.GamePaused = false;
        IsGamePause = true;
        RemoteBombButton.enabled = true;
        TimeCounter.instance.StartCount();
        HandPressIcon.SetActive(false);
        StageText.SetActive(false);
        // Gives the off animation one second of scaled time, now running at 1, before the panel is
        // deactivated.
        StartCoroutine(WaitForReadyPanelGone());
    }

    IEnumerator WaitForReadyPanelGone()
    {
        yield return new WaitForSeconds(1);
        GetReadyPanel.SetActive(false);
    }



    void Update() {
        // Recomputed every frame, so points added to LevelScore appear without any event.
        MainScore = Score + LevelScore;
        LivesCount.text = string.Empty + Damage.Lives.ToString();
        ScoreText.text = "Score  :  " + MainScore.ToString();
        PausePanelScoreText.text = string.Empty + MainScore.ToString();
        CoinCountText.text = string.Empty + GameController.instance.CoinCounter;

		// GetKey stays true on every frame Escape is held, so the pause steps repeat until the key
		// is released.
		if (Input.GetKey (KeyCode.Escape) && IsGamePause) {
			Manager.GamePaused = true;
            SoundManager.instance.TimerCounterSound.mute = true;
            Time.timeScale = 0;
			PausePanel.SetActive (true);
            DropBombButton.gameObject.SetActive(false);
        }
	}

    private void HandleOutOfTime() {
        SoundManager.instance.TimerCounterSound.mute = true;
        Player.DropRemoteBombButton.enabled = true;
        if (Manager.IsBonusLevel) {
            // At a selected level of 100 or more, a bonus level returns to the menu and deletes
            // every stored preference. Otherwise it loads the next level, saves the level number
            // and coins, and raises BonusLevel by 5.
            if (GameController.instance.GetSelectedLevel() >= 100) {
                Application.LoadLevel("MenuScene");
                PlayerPrefs.DeleteAll();
            }
            else {
                SoundManager.instance.FoundDorSound.Play();
                Application.LoadLevel(Manager.NextLevel);
                StageCounter++;
                GameController.instance.SetSelectedLevel(StageCounter);
                GameController.instance.SetCoinsHighScores(GameController.instance.CoinCounter);
                TimeCounter.instance.StopCount();
                Manager.BonusLevel += 5;
                PlayerPrefs.SetInt("BonusLevel", Manager.BonusLevel);
            }
        }
        else {
            // A normal level pauses, turns the player's collider into a trigger and offers the
            // out-of-time panel.
            Manager.GamePaused = true;
            TimeCounter.instance.StopCount();
            Player.GetComponent<Collider2D>().isTrigger = true;
            OutOfTimePanel.SetActive(true);
            SoundManager.instance.LevelOutOfTimeSound.Play();
            IsGamePause = false;
            Time.timeScale = 0;
         
        }
    }

	public GameObject tvInsufficientCoint;
	public void PayCoinsForTakeMoreTime()
    {
        SoundManager.instance.ButtonClick.Play();
        Player.DropRemoteBombButton.enabled = true;
        // Needs more than 50 coins, so exactly 50 is refused; e.g. 60 coins pays 50, saves 10 and
        // adds 20 seconds to the timer.
        if (GameController.instance.CoinCounter > 50) {
            tvInsufficientCoint.SetActive(false);
            Player.DropRemoteBombButton.enabled = true;
            OutOfTimePanel.SetActive(false);
            Time.timeScale = 1;
            Manager.GamePaused = false;
            GameController.instance.CoinCounter -= 50;
            GameController.instance.SetCoinsHighScores(GameController.instance.CoinCounter);
            TimeCounter.instance.AddTime(20);
            TimeCounter.instance.StartCount();
            SoundManager.instance.TimerCounterSound.mute = false;
            IsGamePause = true;
        }
        else {
            tvInsufficientCoint.SetActive(true);
        }
	}

    public void ReplayLevel()
    {
        InterstitialAdForRestart.instance.ShowInterstitial(0);
        SoundManager.instance.ButtonClick.Play();
        Application.LoadLevel(Application.loadedLevel);
        Time.timeScale = 1;
        Manager.GamePaused = false;
        IsGamePause = true;
    }

    void JoystickMove(Vector3 Vec)
    {
        // Moves happen only while the game is unpaused and the level reports GameReady.
        if (ControlType == ControlTypes.Joystick && !(Manager.GamePaused) && Manager.GameReady)
        {
            // A direction needs its own axis beyond 0.5 and the other axis inside ±0.5, so a
            // diagonal such as (0.7, 0.7) moves nothing.
            if (Vec.y > 0.5 && Vec.x < 0.5 && Vec.x > -0.5)
            {
                Player.MoveUP();
            }
            if (Vec.y < -0.5 && Vec.x < 0.5 && Vec.x > -0.5)
            {
                Player.MoveDown();
            }
            if (Vec.y < 0.5 && Vec.y > -0.5 && Vec.x < -0.5)
            {
                Player.MoveLeft();
            }
            if (Vec.y < 0.5 && Vec.y > -0.5 && Vec.x > 0.5)
            {
                Player.MoveRight();
            }
        }
    }

    public void DropBomb() {
        // The second sprite is shown on every press, whether or not a bomb is spawned.
        BombDropButton.GetComponent<Image>().sprite = BombDropButtonSprite[1];
        // WaitForExplosion spawns at once. Reload also needs BombingTimer at 0 and no bomb
        // (IsTaken 4) on the player's block, and restarts the timer at BombingReload.
        if (BombMan.BombingType == BombManager.BombingTypes.WaitForExplosion) {
            BombMan.SpawnBomb();
        }
        else if (BombMan.BombingType == BombManager.BombingTypes.Reload && BombMan.BombingTimer == 0 && Manager.Block[Player.PlayerBlock].IsTaken != 4) {
            BombMan.BombingTimer = BombMan.BombingReload;
            BombMan.SpawnBomb();
        }
    }

    public void Pause() {
        SoundManager.instance.ButtonClick.Play();
        SoundManager.instance.TimerCounterSound.mute = true;
        Manager.GamePaused = true;
        Time.timeScale = 0;
        PausePanel.SetActive(true);
        DropBombButton.gameObject.SetActive(false);
    }

    public void PausePanelClose()
    {
        SoundManager.instance.ButtonClick.Play();
        SoundManager.instance.TimerCounterSound.mute = false;
        Manager.GamePaused = false;
        Time.timeScale = 1;
        PausePanel.SetActive(false);
        DropBombButton.gameObject.SetActive(true);
    }

	public void ResumeGame()
    {
        SoundManager.instance.ButtonClick.Play();
        SoundManager.instance.TimerCounterSound.mute = false;
        // Unlike PausePanelClose, the panel hides after 0.1 seconds of scaled time, which runs
        // because timeScale returns to 1 in this same call.
        StartCoroutine("WaitForPausePanelDeActive");
        Time.timeScale = 1;
		Manager.GamePaused = false;
        DropBombButton.gameObject.SetActive(true);
    }

	IEnumerator WaitForPausePanelDeActive()
	{
		yield return new WaitForSeconds(0.1f);
		PausePanel.SetActive(false);
	}

	public void GotoMenuScene()
	{
        SoundManager.instance.ButtonClick.Play();
        Manager.GamePaused = false;
        // timeScale is global, so it is reset here or the menu would stay frozen.
        Time.timeScale = 1;
        Application.LoadLevel("MenuScene");
	}
}
