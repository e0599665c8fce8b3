/*
 * Covers the player. Joystick steps move one cell and are stopped by walls and boxes, with the
 * camera following inside its limits. It also checks a range power-up revealed by a blast, the
 * key-then-door order that finishes a level, and losing lives to the player's own bomb down to
 * game over.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void JoystickMovesOneCellAndWallsAndBoxesStopIt()
    {
        using (var w = World.Quiet())
        {
            int start = w.Player.PlayerBlock;
            float x = w.Player.transform.position.x;
            // Left from the start meets a wall, so the cell is unchanged.
            w.Run("stick left", "stick release", "wait 120");
            Assert.Equal(start, w.Player.PlayerBlock);
            w.Run("stick right", "stick release");
            Assert.True(w.Player.Moving);
            w.Run("wait 100");
            Assert.False(w.Player.Moving);
            // Right lowered the cell number by one and raised x by 1, so cell numbers grow
            // leftward.
            Assert.Equal(start - 1, w.Player.PlayerBlock);
            Assert.Equal(x + 1, w.Player.transform.position.x);
            // The camera follows within its limits.
            var camera = World.Find<CameraMovement>();
            // The camera is held at its MinX and MaxY limits.
            Assert.Equal(camera.MinX, camera.transform.position.x, 2);
            Assert.Equal(camera.MaxY, camera.transform.position.y, 2);

            int box = w.WalkBesideABox();
            // WalkBesideABox leaves the player at box + 1; pushing right, toward the box, keeps
            // the player there.
            w.Run("stick right", "stick release", "wait 120");
            Assert.Equal(box + 1, w.Player.PlayerBlock);
        }
    }

    [Fact]
    public void PowerUpUnderABlownBoxIsApplied()
    {
        using (var w = World.Quiet())
        {
            int cell = w.Cells(b => b.HasBonus && b.BonusObjName == "RangeBonus").Single();
            var bonus = w.Level.Block[cell].BonusObj;
            // The blast reveals the bonus and clears its cell to 0.
            w.BlowUp(cell);
            Assert.Equal(0, w.Level.Block[cell].IsTaken);
            int score = UIManager.LevelScore;
            // Walking onto it sets both bomb managers' BombRange to 2 and adds 5 to LevelScore.
            w.WalkTo(cell);
            Assert.Equal(2, World.Find<BombManager>().BombRange);
            Assert.Equal(2, World.Find<RemoteBombManager>().BombRange);
            Assert.Equal(score + 5, UIManager.LevelScore);
            // HasBonus clears at once, but the bonus object is gone only after one more frame.
            Assert.False(w.Level.Block[cell].HasBonus);
            w.Run("wait");
            Assert.True(bonus == null);
            Assert.Contains("sound: BonusCollectSound", w.Printed);
        }
    }

    [Fact]
    public void KeyThenDoorLoadsTheNextLevelAndSavesTheScore()
    {
        using (var w = World.Quiet())
        {
            int key = w.Cells(b => b.HasKey).Single(), door = w.Cells(b => b.HasDoor).Single();
            // The door without the key: after 10 waits loadedLevel is still 1 and no completion
            // sound plays.
            w.BlowUp(door);
            w.WalkTo(door);
            w.Run("wait 10");
            Assert.Equal(1, Application.loadedLevel);
            Assert.DoesNotContain("LevelCompleteSound", w.Printed);

            w.BlowUp(key);
            w.WalkTo(key);
            Assert.False(w.Level.KeyHidden);
            Assert.Contains("sound: FoundKeySound", w.Printed);
            w.Run("wait");
            // The score before the door includes at least the two blown boxes; reaching the door
            // with the key saves it as HighScore, moves LevelNo from 0 to 1 and reloads GameScene.
            int score = UIManager.MainScore;
            Assert.True(score >= 2);
            w.WalkTo(door);
            w.Run("wait");
            Assert.Contains("sound: LevelCompleteSound", w.Printed);
            Assert.Equal(2, w.Count("scene: GameScene"));
            Assert.Equal(1, PlayerPrefs.GetInt("LevelNo"));
            Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
            Assert.Equal("LEVEL : 1", w.UI.StageCountText.text);
        }
    }

    [Fact]
    public void LostLifeSendsThePlayerBackAndTheLastOneEndsTheGame()
    {
        using (var w = World.Quiet())
        {
            int start = w.Player.PlayerBlock;
            // The target is neither the start nor its two open neighbours (start - 1, start + 15),
            // so a bomb on it can't reach the start cell.
            w.WalkTo(w.Reachable().Keys.First(c => c != start && c != start - 1 && c != start + 15));
            // Standing on its own bomb, the player is in the blast; its start cell is not.
            w.Run("click bomb", "wait 200");
            // One life is lost, 3 to 2, and the label follows; the player is sent back to the
            // starting cell and its position.
            Assert.Equal(2, World.Find<PlayerDamage>().Lives);
            Assert.Equal("2", w.UI.LivesCount.text);
            Assert.Equal(start, w.Player.PlayerBlock);
            Assert.Equal(w.Level.Block[start].Pos.x, w.Player.transform.position.x);
            Assert.Contains("sound: PlayerRemoveLifeSound", w.Printed);

            // With one life left, the next blast plays the death sound and returns to the menu.
            World.Find<PlayerDamage>().Lives = 1;
            w.Run("click bomb", "wait 200");
            Assert.Contains("sound: PlayerDeathSound", w.Printed);
            Assert.Equal("MenuScene", w.Scene);
        }
    }
}
