/*
 * Exercises the enemy kinds on a running level. It covers the walker's one-cell steps and the
 * cells it refuses, contact damage, the bombing enemy that level 6 builds, the gun enemy's bullet,
 * and the enemies a bomb on the door releases. Enemies are placed or moved by hand, and frames are
 * advanced with waits.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    // Waits until the enemy stands on a cell, between two steps.
    static EnemyMovement Resting(World w)
    {
        var enemy = World.Find<EnemyMovement>();
        for (int i = 0; i < 300 && enemy.IsMoving; i++) w.Run("wait");
        Assert.False(enemy.IsMoving);
        return enemy;
    }

    [Fact]
    public void EnemyWalksTheGridAndTouchingThePlayerCostsALife()
    {
        using (var w = new World().Play())
        {
            var level = w.Level;
            var enemy = Resting(w);
            int from = enemy.BlockNumber, s = level.StartingBlock;
            w.Run("wait");
            // One step changes the cell number by 1 or by BlocksPerRow, and the grid's Obj follows
            // the enemy to its new cell.
            Assert.Contains(enemy.BlockNumber - from, new[] { 1, -1, level.BlocksPerRow, -level.BlocksPerRow });
            Assert.Same(enemy.gameObject, level.Block[enemy.BlockNumber].Obj);

            // Beside the player, with its only way into the player's cell.
            enemy = Resting(w);
            // Clears the old cell so the grid keeps no stale enemy mark after the enemy is moved
            // by hand.
            level.Block[enemy.BlockNumber].IsTaken = 0;
            enemy.BlockNumber = s - 1;
            enemy.transform.position = level.Block[s - 1].Pos;
            // With s-2 walled, the player's cell is the enemy's only way on; within 100 waits it
            // steps in and the player drops from three lives to two.
            level.Block[s - 2].IsTaken = 3;
            w.Run("wait 100");
            Assert.Equal(2, World.Find<PlayerDamage>().Lives);
            Assert.Contains("sound: PlayerRemoveLifeSound", w.Printed);
        }
    }

    [Fact]
    public void EnemyNeverEntersABoxWallOrBombCell()
    {
        using (var w = new World().Play())
        {
            var level = w.Level;
            int bpr = level.BlocksPerRow;
            var enemy = Resting(w);
            int cell = enemy.BlockNumber;
            // Box above, wall to the left (+1), bomb to the right (-1) and a free cell below, so
            // the only legal step is down, to cell + bpr.
            level.Block[cell - bpr].IsTaken = 1;
            level.Block[cell + 1].IsTaken = 3;
            level.Block[cell - 1].IsTaken = 4;
            level.Block[cell + bpr].IsTaken = 0;
            w.Run("wait");
            Assert.Equal(cell + bpr, enemy.BlockNumber);
        }
    }

    [Fact]
    public void BombingEnemyDropsABombEveryFiveSecondsThatClearsNoBoxes()
    {
        using (var w = new World())
        {
            // LevelNo has to be saved before Play so that the level builds with the bombing enemy.
            PlayerPrefs.SetInt("LevelNo", 6);
            w.Play();
            Assert.NotNull(World.Find<EnemyBombManager>());
            // The box count is taken before the blast, to show that the enemy's bomb clears none.
            int boxes = w.Cells(b => b.IsTaken == 1).Count();
            // 300 waits are five seconds at the 60 waits per second shown by the timer test: the
            // first drop.
            w.Run("wait 300");
            Assert.NotNull(World.Find<EnemyBomb>());
            // A follower held on a free cell of its blast.
            var level = w.Level;
            level.GamePaused = true;
            int free = World.Neighbours(World.Find<EnemyBomb>().BlockNumber, level.BlocksPerRow).First(c => level.Block[c].IsTaken == 0);
            var follower = level.Block[free].Obj = Object.Instantiate(level.Enemy[0].EnemyThreeObj, level.Block[free].Pos, Quaternion.identity);
            follower.GetComponent<EnemyFollowPlayer>().BlockNumber = free;
            level.Block[free].IsTaken = 2;
            // The enemy bomb's fuse runs out within 190 waits; its blast kills the follower and
            // clears its cell, yet leaves every box.
            w.Run("wait 190");
            Assert.Contains("sound: BombExplodeSound", w.Printed);
            Assert.Equal(boxes, w.Cells(b => b.IsTaken == 1).Count());
            Assert.True(follower == null);
            Assert.Equal(0, level.Block[free].IsTaken);
        }
    }

    [Fact]
    public void GunEnemyFiresWhenLinedUpAndTheBulletCostsALife()
    {
        using (var w = World.Quiet())
        {
            var level = w.Level;
            // One row below the starting cell shares the player's column, so the gun enemy lines
            // up. One shot costs one life, and the bullet is gone by the end.
            int below = level.StartingBlock + level.BlocksPerRow;
            // Held below the player, in its column.
            level.GamePaused = true;
            var gun = Object.Instantiate(level.OtherEnemy[1].OtherEnemyObj, level.Block[below].Pos, Quaternion.identity);
            gun.GetComponent<EnemyMovement>().BlockNumber = below;
            w.Run("wait 150");
            Assert.Equal(1, w.Count("sound: EnemyBulletFireSound"));
            Assert.Equal(2, World.Find<PlayerDamage>().Lives);
            Assert.Null(World.Find<EnemyBullet>());
        }
    }

    [Fact]
    public void BombOnTheDoorCellWarnsAndSpawnsTheDoorEnemies()
    {
        using (var w = World.Quiet())
        {
            int door = w.Cells(b => b.HasDoor).Single();
            // BlowUp frees the door's box first, so the player can stand on the door cell.
            w.BlowUp(door);
            w.WalkTo(door);
            Assert.Equal(0, w.Level.EnemiesAmount);
            // Standing on the door adds no enemies; a bomb dropped there sounds the warning and
            // brings two enemies within 10 waits.
            w.Run("key space", "wait 10");
            Assert.Contains("sound: DoorCreateEnemyWarningSound", w.Printed);
            Assert.Equal(2, w.Level.EnemiesAmount);
        }
    }
}
