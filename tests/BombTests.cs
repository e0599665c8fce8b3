/*
 * Drives normal and remote bombs through the World harness. Each test starts a level with no
 * enemies and drops a bomb by a button click or the space key. It then walks the player out of the
 * blast and advances frames. Finally it checks cell codes, score, kills, button state and how many
 * times each sound played. The cell codes used here are 0 for free, 1 for a box, 2 for a coin or
 * enemy and 4 for a bomb.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BombTests
{
    [Fact]
    public void BombWaitsItsTurnThenClearsBoxesAndKillsEnemiesInItsBlast()
    {
        using (var w = World.Quiet())
        {
            var level = w.Level;
            int box = w.WalkBesideABox();
            var boxObj = level.Block[box].Obj;
            int bomb = w.Player.PlayerBlock;
            w.Run("click bomb");
            // The dropped bomb marks the player's own cell with code 4, and both bomb buttons stay
            // disabled until it goes off.
            Assert.Equal(4, level.Block[bomb].IsTaken);
            Assert.False(w.UI.BombDropButton.enabled || w.UI.RemoteBombButton.enabled);
            // While the first bomb waits, a second click and a space press are both refused: the
            // harness logs the disabled button and the spawn sound is counted only once.
            w.Run("click bomb", "key space");
            Assert.Contains("bomb is disabled or hidden", w.Printed);
            Assert.Equal(1, w.Count("sound: BombSpawnSound"));

            // WalkOutOfBlast leaves the bomb's row and column within BombRange, so the player
            // keeps all three lives, as the last assert checks.
            w.WalkOutOfBlast(bomb);
            // An enemy held on the bomb's cell.
            level.GamePaused = true;
            var enemy = Object.Instantiate(level.Enemy[0].EnemyOneObj, level.Block[bomb].Pos, Quaternion.identity);
            enemy.GetComponent<EnemyMovement>().BlockNumber = bomb;
            // A follower there too, and a walker holding a free cell of the blast.
            var follower = Object.Instantiate(level.Enemy[0].EnemyThreeObj, level.Block[bomb].Pos, Quaternion.identity);
            follower.GetComponent<EnemyFollowPlayer>().BlockNumber = bomb;
            // Neighbours lists up, down, left and right by cell index, and First takes the
            // earliest free one, so the walker stands one cell from the bomb, inside its blast.
            int free = World.Neighbours(bomb, level.BlocksPerRow).First(c => level.Block[c].IsTaken == 0);
            var walker = level.Block[free].Obj = Object.Instantiate(level.Enemy[0].EnemyOneObj, level.Block[free].Pos, Quaternion.identity);
            walker.GetComponent<EnemyMovement>().BlockNumber = free;
            // The walker's cell is marked 2 by hand, as a placed enemy would leave it, so the
            // blast has to clear it back to 0.
            level.Block[free].IsTaken = 2;
            // 200 waits outlast the fuse; the blast-shape test finds the blast cells already set
            // after 185.
            w.Run("wait 200");
            Assert.Equal(0, level.Block[box].IsTaken);
            Assert.True(boxObj == null);
            Assert.Equal(0, level.Block[bomb].IsTaken);
            Assert.True(enemy == null && follower == null && walker == null);
            Assert.Equal(0, level.Block[free].IsTaken);
            // Each kill counts once.
            Assert.Equal(3, level.EnemiesDead);
            // The box gives BoxScore and the three kills give 30 between them, so a kill counted
            // twice would show up here.
            Assert.Equal(level.BoxScore + 30, UIManager.LevelScore);
            Assert.True(w.UI.BombDropButton.enabled && w.UI.RemoteBombButton.enabled);
            Assert.Equal(3, World.Find<PlayerDamage>().Lives);
        }
    }

    [Fact]
    public void BlastArmsEndAfterABoxEnemyOrCoinNeverEnterAWallAndReachRange()
    {
        using (var w = World.Quiet())
        {
            var level = w.Level;
            int s = level.StartingBlock, bpr = level.BlocksPerRow;
            var bombs = World.Find<BombManager>();
            // Above and left of the start are walls.
            bombs.BombRange = 2;
            // The wall above (s-bpr) and the wall to the left (s+1) stop those arms. At range 2
            // the right arm takes s-1 and s-2, both free. The down arm takes the box at s+bpr,
            // stops there, and the blast clears the box to 0.
            level.Block[s + bpr].IsTaken = 1;
            level.Block[s - 2].IsTaken = 0;
            w.Run("key space", "wait 185");
            Assert.Equal(new[] { s - 2, s - 1, s, s + bpr }, World.Find<Bomb>().ExplosionBlocks.OrderBy(c => c));
            Assert.Equal(0, level.Block[s + bpr].IsTaken);

            // Lets the first blast end, since the default bombing type refuses a second bomb while
            // one is out.
            w.Run("wait 130");
            bombs.BombRange = 3;
            // A coin or enemy (code 2) ends an arm after taking its cell. At range 3 the down arm
            // takes s+bpr, which is now free, and stops at s+2bpr. The right arm stops at s-1.
            level.Block[s + 2 * bpr].IsTaken = 2;
            level.Block[s - 1].IsTaken = 2;
            w.Run("key space", "wait 185");
            Assert.Equal(new[] { s - 1, s, s + bpr, s + 2 * bpr }, World.Find<Bomb>().ExplosionBlocks.OrderBy(c => c));
        }
    }

    [Fact]
    public void WaitForExplosionAllowsOneBombAndReloadDropsOnItsTimer()
    {
        using (var w = World.Quiet())
        {
            // Two quick presses and a third after 60 waits all fall inside the first bomb's life,
            // so one bomb spawns.
            w.Run("key space", "key space", "wait 60", "key space");
            Assert.Equal(1, w.Count("sound: BombSpawnSound"));
            w.Run("wait 200");
            var bombs = World.Find<BombManager>();
            // Under Reload the three presses add only one bomb: once a bomb lies on the player's
            // cell, further presses there don't drop another.
            bombs.BombingType = BombManager.BombingTypes.Reload;
            w.Run("key space", "key space", "wait 60", "key space");
            Assert.Equal(2, w.Count("sound: BombSpawnSound"));
            // Reloaded, it drops on the next cell, not a second time on the bomb's.
            w.WalkTo(w.Level.StartingBlock - 1);
            w.Run("key space");
            Assert.Equal(3, w.Count("sound: BombSpawnSound"));
        }
    }

    [Fact]
    public void RemoteBombGoesOffOnTheSecondPressAndCanBeDroppedAgain()
    {
        using (var w = World.Quiet())
        {
            var level = w.Level;
            int box = w.WalkBesideABox();
            var boxObj = level.Block[box].Obj;
            int bomb = w.Player.PlayerBlock;
            // A remote bomb also marks its cell 4 but has no timer, so the box still stands after
            // 300 waits.
            w.Run("click remote");
            Assert.Equal(4, level.Block[bomb].IsTaken);
            w.WalkOutOfBlast(bomb);
            w.Run("wait 300");
            Assert.Equal(1, level.Block[box].IsTaken);

            // The second click detonates it at once, with no wait; only the box scores, and
            // IsRemoteBombExplode reads false again afterwards.
            w.Run("click remote");
            Assert.Equal(0, level.Block[box].IsTaken);
            Assert.True(boxObj == null);
            Assert.Equal(0, level.Block[bomb].IsTaken);
            Assert.Equal(level.BoxScore, UIManager.LevelScore);
            Assert.False(RemoteBomb.IsRemoteBombExplode);

            int here = w.Player.PlayerBlock;
            // A second remote bomb, on the player's new cell, is dropped and detonated the same
            // way, which makes two explode sounds in all.
            w.Run("click remote");
            Assert.Equal(4, level.Block[here].IsTaken);
            w.Run("click remote");
            Assert.Equal(0, level.Block[here].IsTaken);
            Assert.Equal(2, w.Count("sound: BombExplodeSound"));
        }
    }
}
