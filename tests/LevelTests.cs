/*
 * Starts levels by saving LevelNo, and optionally TempLevel, before Play. It then checks what the
 * builder derives and writes back to PlayerPrefs: grid size, counts, bonuses, time and camera
 * bounds at level 6. It checks that tier levels 26 and 51 reset to base values with their own
 * enemy kind, and the bonus level's rules. It also covers both bonus-level endings and the loading
 * bar.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static World At(int level, bool stepLevel = false)
    {
        // The World is built first because its constructor points PlayerPrefs at this test's file;
        // values saved earlier would land elsewhere.
        var w = new World();
        PlayerPrefs.SetInt("LevelNo", level);
        // A saved game whose next difficulty step is this level.
        if (stepLevel) PlayerPrefs.SetInt("TempLevel", level);
        return w;
    }

    [Fact]
    public void LevelSixGrowsTheGridAndSavesTheHarderValues()
    {
        using (var w = At(6).Play())
        {
            Assert.Equal(19, w.Level.BlocksPerRow);
            // Level 6 widens the grid to 19 columns by 11 rows, 209 cells, with 20 boxes against
            // the 15 of level 0.
            Assert.Equal(19 * 11, w.Level.Block.Length);
            Assert.Equal(20, w.Cells(b => b.IsTaken == 1).Count());
            var saved = new[] { "BlockRowCount", "NumberOfBoxes", "EnemyAmount", "CoinsAmount", "OtherEnemysLength", "TempLevel" };
            // TempLevel is saved as 11, the level of the next step after 6.
            Assert.Equal(new[] { 19, 20, 2, 14, 1, 11 }, saved.Select(k => PlayerPrefs.GetInt(k)));
            foreach (var bonus in new[] { "SpeedBonus", "RangeBonus", "LivesBonus", "RemoteBombBonus", "TimeCollectBonus", "PutMultipleBombPower" })
                Assert.Equal(2, PlayerPrefs.GetInt(bonus));
            Assert.Equal(105, PlayerPrefs.GetFloat("LevelTime"));
            Assert.Equal(-4, PlayerPrefs.GetFloat("CameraMinX"));
            Assert.Equal(4, PlayerPrefs.GetFloat("CameraMaxX"));
            // Three enemies stand on the grid, against a saved EnemyAmount of 2 and one other
            // enemy kind.
            Assert.Equal(3, w.Level.EnemiesAmount);
        }
    }

    [Fact]
    public void TierLevelsResetToTheBaseValuesWithTheTiersEnemy()
    {
        // With TempLevel at 26, level 26 is a step. Boxes, enemies, coins, time and camera drop
        // back to base values (15, 1, 12, 90 s, -2), TempLevel moves on to 31, and the width is
        // 20.
        using (var w = At(26, true).Play())
        {
            Assert.Equal(20, w.Level.BlocksPerRow);
            Assert.Equal(new[] { 15, 1, 12, 1, 31 }, new[] { "NumberOfBoxes", "EnemyAmount", "CoinsAmount", "OtherEnemysLength", "TempLevel" }.Select(k => PlayerPrefs.GetInt(k)));
            Assert.Equal(90, PlayerPrefs.GetFloat("LevelTime"));
            Assert.Equal(-2, PlayerPrefs.GetFloat("CameraMinX"));
            Assert.Same(w.Level.Enemy[0].EnemyTwoObj, w.Level.Enemy[0].Obj);
        }
        using (var w = At(51, true).Play())
        {
            // At level 51 the tier's single enemy is a follower.
            Assert.Single(w.Cells(b => b.Obj != null && b.Obj.GetComponent<EnemyFollowPlayer>() != null));
        }
    }

    [Fact]
    public void BonusLevelHasCoinsUnderBoxesNoEnemiesAndReloadBombing()
    {
        // Level 5 is a bonus level: no enemies, 20 coins, 60 seconds, speed 15 and Reload bombing.
        // No key or bonus is hidden, and every box except the door's holds a coin.
        using (var w = At(5).Play())
        {
            Assert.True(w.Level.IsBonusLevel);
            Assert.Equal("BONUS LEVEL", w.UI.StageCountText.text);
            Assert.Equal(0, w.Level.EnemiesAmount);
            Assert.Equal(20, w.Level.RandomCoins[0].Amount);
            Assert.Equal(60, TimeCounter.instance.time);
            Assert.Equal(15, w.Player.Speed);
            Assert.Equal(BombManager.BombingTypes.Reload, World.Find<BombManager>().BombingType);
            var boxes = w.Cells(b => b.IsTaken == 1).ToArray();
            Assert.Empty(w.Cells(b => b.HasKey || b.HasBonus));
            Assert.Single(w.Cells(b => b.HasDoor));
            Assert.All(boxes.Where(c => !w.Level.Block[c].HasDoor), c => Assert.True(w.Level.Block[c].CoinObj != null));
            // The drop button stays enabled on a bonus level.
            w.Run("click bomb");
            Assert.True(w.UI.BombDropButton.enabled);
            Assert.Equal(90, PlayerPrefs.GetFloat("LevelTime"));
        }
    }

    [Fact]
    public void BonusLevelEndsByTheTimerOnTheNextLevel()
    {
        using (var w = At(5).Play())
        {
            // When the timer ends on a bonus level, it finishes like finding the door: LevelNo
            // becomes 6, BonusLevel is saved as 10, and level 6 loads.
            TimeCounter.instance.time = 1;
            w.Run("wait 70");
            Assert.Contains("sound: FoundDorSound", w.Printed);
            Assert.Equal(6, PlayerPrefs.GetInt("LevelNo"));
            Assert.Equal(10, PlayerPrefs.GetInt("BonusLevel"));
            Assert.Equal("LEVEL : 6", w.UI.StageCountText.text);
        }
    }

    [Fact]
    public void BonusLevelFromHundredEndsInTheMenuWithProgressWiped()
    {
        using (var w = new World().Play())
        {
            // Going back to the menu first means the prefs changed below are read on the next
            // Play.
            w.Run("key escape", "click menu");
            PlayerPrefs.SetInt("LevelNo", 100);
            PlayerPrefs.SetInt("BonusLevel", 100);
            PlayerPrefs.SetInt("HighScore", 70);
            w.Play();
            Assert.True(w.Level.IsBonusLevel);
            TimeCounter.instance.time = 1;
            // At level 100 the timer's end goes to the menu, deletes LevelNo and BonusLevel, and
            // sets HighScore to 0.
            w.Run("wait 70");
            Assert.Equal("MenuScene", w.Scene);
            Assert.False(PlayerPrefs.HasKey("LevelNo") || PlayerPrefs.HasKey("BonusLevel"));
            Assert.Equal(0, PlayerPrefs.GetInt("HighScore"));
        }
    }

    [Fact]
    public void LoadingBarDrainsInLoadingTime()
    {
        using (var w = new World())
        {
            // Before Ready the game is frozen, so the bar stays full.
            w.Run("click play", "wait 60");
            var bar = World.Find<Loading>().loadingBar;
            Assert.Equal(1, bar.fillAmount);
            // After Ready the bar halves in 119 waits, about two seconds, and is empty by 244,
            // after which the bonus log line appears.
            w.Run("click ready", "wait 119");
            Assert.Equal(0.5f, bar.fillAmount, 2);
            w.Run("wait 125");
            Assert.True(bar.fillAmount <= 0);
            Assert.Contains("log: Spacial Power Bonus...", w.Printed);
        }
    }
}
