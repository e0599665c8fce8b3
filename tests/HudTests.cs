/*
 * Checks the HUD against saved values and the clock. A coin pickup updates the saved Coins and
 * their label. The timer counts down, turns red at 15 and stops while paused. Running out of time
 * opens a panel, where more time is bought with coins. The tests also cover pause, resume, replay
 * and menu, and a score line built from HighScore plus the level's points.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    [Fact]
    public void TouchingACoinAddsOneToTheSavedCoins()
    {
        using (var w = new World())
        {
            PlayerPrefs.SetInt("Coins", 4);
            // With no enemies, nothing else takes the coin or hurts the player on the way.
            w.Play(level => level.Enemy[0].Amount = 0);
            // Picks the first coin cell that Reachable has a path to.
            int coin = w.Cells(b => b.IsTaken == 2 && b.Obj != null).First(w.Reachable().ContainsKey);
            var coinObject = w.Level.Block[coin].Obj;
            w.WalkTo(coin);
            Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
            Assert.Equal("5", w.UI.CoinCountText.text);
            Assert.True(coinObject == null);
            Assert.Contains("sound: CoinCollectSound", w.Printed);
        }
    }

    [Fact]
    public void TimerCountsDownAndTurnsRedFromFifteenSeconds()
    {
        using (var w = World.Quiet())
        {
            var text = TimeCounter.instance.GetComponent<Text>();
            // Starting at 17: after 60 waits the label shows 16 in white, and after 60 more it
            // shows 15 in red, so red starts at 15 inclusive.
            TimeCounter.instance.time = 17;
            w.Run("wait 60");
            Assert.Equal("00 : 16", text.text);
            Assert.Equal(Color.white, text.color);
            w.Run("wait 60");
            Assert.Equal("00 : 15", text.text);
            Assert.Equal(Color.red, text.color);
            // Paused, it stands still.
            w.Run("click pause", "wait 120");
            Assert.Equal("00 : 15", text.text);
        }
    }

    [Fact]
    public void OutOfTimeFreezesTheGameAndMoreTimeNeedsMoreThanFiftyCoins()
    {
        using (var w = World.Quiet())
        {
            TimeCounter.instance.time = 1;
            w.Run("wait 60");
            Assert.True(w.UI.OutOfTimePanel.activeSelf && w.Level.GamePaused);
            Assert.Equal(0, Time.timeScale);
            Assert.Contains("sound: LevelOutOfTimeSound", w.Printed);

            // 50 coins are refused, showing the notice while the panel stays; 51 are accepted and
            // leave 1 saved coin, so more time costs 50 and needs more than 50.
            GameController.instance.CoinCounter = 50;
            w.Run("click more-time");
            Assert.True(w.UI.tvInsufficientCoint.activeSelf && w.UI.OutOfTimePanel.activeSelf);
            GameController.instance.CoinCounter = 51;
            w.Run("click more-time");
            Assert.False(w.UI.OutOfTimePanel.activeSelf || w.Level.GamePaused);
            Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
            w.Run("wait 60");
            // The clock ran out at 0 and shows 19 after 60 more waits, so the purchase set it to
            // 20.
            Assert.Equal("00 : 19", TimeCounter.instance.GetComponent<Text>().text);
        }
    }

    [Fact]
    public void PauseResumeReplayAndMenu()
    {
        using (var w = World.Quiet())
        {
            w.Run("click pause");
            Assert.True(w.UI.PausePanel.activeSelf && w.Level.GamePaused);
            Assert.False(w.UI.DropBombButton.activeSelf);
            Assert.Equal(0, Time.timeScale);
            w.Run("click resume", "wait 10");
            Assert.False(w.UI.PausePanel.activeSelf || w.Level.GamePaused);
            Assert.Equal(1, Time.timeScale);
            w.Run("key escape");
            Assert.True(w.UI.PausePanel.activeSelf);
            w.Run("click pause-close");
            Assert.False(w.UI.PausePanel.activeSelf);
            Assert.True(w.UI.DropBombButton.activeSelf);

            w.Run("click pause", "click replay");
            // Replay loads GameScene a second time and asks for an ad again; the three failure
            // logs come from launch, Play and Replay.
            Assert.Equal(2, w.Count("scene: GameScene"));
            Assert.Equal(3, w.Count("log: Interstitial failed to load: No ad network is reachable here"));
            Assert.True(w.UI.GetReadyPanel.activeSelf);
            w.Run("click ready", "click pause", "click menu");
            Assert.Equal("MenuScene", w.Scene);
            // Going to the menu restores time scale 1 after the pause set it to 0.
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void ScoreIsTheSavedScorePlusThisLevelsPoints()
    {
        using (var w = new World())
        {
            PlayerPrefs.SetInt("HighScore", 40);
            w.Play(level => level.Enemy[0].Amount = 0);
            Assert.Equal("Score  :  40", w.UI.ScoreText.text);
            w.BlowUp(w.WalkBesideABox());
            // One blown box adds one point: 40 saved plus 1.
            Assert.Equal("Score  :  41", w.UI.ScoreText.text);
            Assert.Equal("41", w.UI.PausePanelScoreText.text);
        }
    }
}
