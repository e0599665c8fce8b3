using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the game's statics, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for one test: the example's game on its own PlayerPrefs file, with a seeded Random.
/// </summary>
public sealed class World : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
    public Game Game;

    public World(int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Restart();
    }

    /// <summary>Starts the program again on the same PlayerPrefs file.</summary>
    public void Restart()
    {
        PlayerPrefs.FilePath = prefs;
        Game = new Game(Output);
    }

    public World Run(params string[] lines)
    {
        foreach (var line in lines) Game.Run(line);
        return this;
    }

    /// <summary>Loads GameScene; arrange runs after its Start, before Ready; then the level builds.</summary>
    public World Play(Action<LevelManager> arrange = null)
    {
        Run("click play");
        if (arrange != null) arrange(Level);
        return Run("click ready", "wait 30");
    }

    public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    public LevelManager Level { get { return Find<LevelManager>(); } }
    public Movement Player { get { return Find<Movement>(); } }
    public UIManager UI { get { return Find<UIManager>(); } }
    public string Printed { get { return Output.ToString(); } }
    public string Scene { get { return Application.loadedLevelName; } }

    public IEnumerable<int> Cells(Func<LevelManager.BlockVars, bool> which)
    {
        var level = Level;
        return Enumerable.Range(0, level.Block.Length).Where(i => which(level.Block[i]));
    }

    /// <summary>The cells that the player can walk to (free, coin or enemy), each with the cell before it.</summary>
    public Dictionary<int, int> Reachable()
    {
        var level = Level;
        int bpr = level.BlocksPerRow;
        var from = new Dictionary<int, int> { { Player.PlayerBlock, -1 } };
        var queue = new Queue<int>(from.Keys);
        while (queue.Count > 0)
        {
            int cell = queue.Dequeue();
            foreach (int next in Neighbours(cell, bpr))
                if (!from.ContainsKey(next) && (level.Block[next].IsTaken == 0 || level.Block[next].IsTaken == 2))
                {
                    from[next] = cell;
                    queue.Enqueue(next);
                }
        }
        return from;
    }

    /// <summary>Walks the player with the joystick, a cell at a time, to the target.</summary>
    public void WalkTo(int target)
    {
        var from = Reachable();
        int bpr = Level.BlocksPerRow;
        Assert.True(from.ContainsKey(target), "no way to cell " + target);
        var path = new List<int>();
        for (int c = target; from[c] != -1; c = from[c]) path.Insert(0, c);
        int loads = Engine.SceneLoads;
        foreach (int step in path)
        {
            int d = step - Player.PlayerBlock;
            Run("stick " + (d == -bpr ? "up" : d == bpr ? "down" : d == 1 ? "left" : "right"), "stick release");
            for (int i = 0; i < 300 && Player.Moving; i++) Run("wait");
            if (Engine.SceneLoads != loads) return;
            Assert.Equal(step, Player.PlayerBlock);
        }
    }

    /// <summary>A level with no enemies, so nothing but the test moves the player.</summary>
    public static World Quiet(int seed = 1)
    {
        return new World(seed).Play(level => level.Enemy[0].Amount = 0);
    }

    /// <summary>Walks to the right of a box and returns the box's cell.</summary>
    public int WalkBesideABox()
    {
        int box = Cells(b => b.IsTaken == 1).First(c => Reachable().ContainsKey(c + 1));
        WalkTo(box + 1);
        return box;
    }

    /// <summary>The cells above, below, left and right of the cell.</summary>
    public static int[] Neighbours(int cell, int bpr)
    {
        return new[] { cell - bpr, cell + bpr, cell + 1, cell - 1 };
    }

    public void WalkBeside(int cell)
    {
        var reach = Reachable();
        WalkTo(Neighbours(cell, Level.BlocksPerRow).First(reach.ContainsKey));
    }

    /// <summary>Walks to the nearest cell that the blast of a bomb on this cell does not reach.</summary>
    public void WalkOutOfBlast(int bomb)
    {
        int bpr = Level.BlocksPerRow, range = Find<BombManager>().BombRange;
        WalkTo(Reachable().Keys.First(c => !(c / bpr == bomb / bpr && Math.Abs(c - bomb) <= range)
                                         && !(c % bpr == bomb % bpr && Math.Abs(c - bomb) <= range * bpr)));
    }

    /// <summary>Drops a bomb beside the cell, walks out of the blast and waits for it.</summary>
    public void BlowUp(int cell)
    {
        WalkBeside(cell);
        int bomb = Player.PlayerBlock;
        Run("key space");
        WalkOutOfBlast(bomb);
        Run("wait 200");
    }

    public int Count(string line)
    {
        return Printed.Split('\n').Count(l => l.Trim() == line);
    }

    public void Dispose() { File.Delete(prefs); }
}
