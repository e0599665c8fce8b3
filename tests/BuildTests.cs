/*
 * Checks that Play loads GameScene frozen at time scale 0 with only walls and pillars (code 3)
 * placed. After Ready the level is built: 15 boxes, the player on the starting cell with its open
 * neighbours kept free of boxes, one key, one door and six bonuses under boxes. The level also has
 * one enemy and some coins, the panel is hidden and the timer starts at 88.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void PlayAndReadyBuildTheLevel()
    {
        using (var w = new World())
        {
            w.Run("click play");
            Assert.Equal("GameScene", w.Scene);
            var level = w.Level;
            // Frozen until Ready: walls and pillars stand, no box yet.
            Assert.Equal(0, Time.timeScale);
            Assert.False(level.GameReady);
            Assert.Empty(w.Cells(b => b.IsTaken == 1));
            Assert.Equal("LEVEL : 0", w.UI.StageCountText.text);
            Assert.Equal(3, level.Block[0].IsTaken);
            // 2 * 15 + 2 is row 2, column 2 of the 15-wide grid, a pillar.
            Assert.Equal(3, level.Block[2 * 15 + 2].IsTaken);

            w.Run("click ready", "wait 120");
            Assert.True(level.GameReady);
            // A box is counted whether it shows as code 1 or only by its Box tag.
            Assert.Equal(15, w.Cells(b => b.IsTaken == 1 || (b.Obj != null && b.Obj.CompareTag("Box"))).Count());
            int start = level.StartingBlock;
            Assert.Equal(start, w.Player.PlayerBlock);
            foreach (int free in new[] { start, start - 1, start + 15 })
                Assert.NotEqual(1, level.Block[free].IsTaken);
            Assert.Single(w.Cells(b => b.HasKey && b.IsTaken == 1));
            Assert.Single(w.Cells(b => b.HasDoor && b.IsTaken == 1));
            Assert.Equal(6, w.Cells(b => b.HasBonus && b.IsTaken == 1).Count());
            Assert.Equal(1, level.EnemiesAmount);
            Assert.NotEmpty(w.Cells(b => b.IsTaken == 2 && b.Obj.GetComponent<CoinCollcetScript>() != null));
            // Ready: the panel has gone, the timer runs and the remote button works.
            Assert.False(w.UI.GetReadyPanel.activeSelf);
            Assert.Equal(88, TimeCounter.instance.time);
            Assert.True(w.UI.RemoteBombButton.enabled);
        }
    }
}
