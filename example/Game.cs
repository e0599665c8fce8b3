// The host's part, not the game's: starts the engine stand-in in MenuScene, carries out typed
// commands (see README) and prints a text view of the scene in place of a renderer.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Engine state is static, so constructing a Game resets the engine and discards the world of any
/// earlier Game.
/// </summary>
public class Game
{
    /// <summary>
    /// Printed for an unknown verb or a known verb with a bad argument; an empty or blank line
    /// prints nothing.
    /// </summary>
    const string Usage = "commands: click NAME | key escape|space | stick up|down|left|right|release | wait [N] | show | quit";

    readonly TextWriter output;
    public readonly Scenes Scenes;

    /// <summary>
    /// Reset must come first, because Scenes registers its prefabs and both scene builders with the
    /// engine, and Reset would clear them. The frame after the load runs the menu's Start methods
    /// before the first command.
    /// </summary>
    public Game(TextWriter output)
    {
        this.output = output;
        Engine.Reset(output);
        Scenes = new Scenes();
        Engine.LoadScene("MenuScene");
        Engine.Frame();
    }

    public bool Quit { get { return Engine.QuitRequested; } }

    /// <summary>Carries out one command; a click, key or stick takes one frame, a load one more.</summary>
    public void Run(string line)
    {
        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string arg = words.Length > 1 ? words[1] : null;
        // frames stays 1 for click, key and stick. loads is a snapshot, so a scene load that the
        // command sets off during a frame can be detected afterwards.
        int frames = 1, loads = Engine.SceneLoads;
        // A matching branch falls through to the frame loop. "stick sideways" fails Stick and
        // "wait x" fails TryParse, so both reach the usage message; "wait -3" is clamped to zero
        // frames.
        if (verb == "click" && arg != null)
            Click(arg);
        else if (verb == "key" && (arg == "escape" || arg == "space"))
            Engine.PressKey(arg == "escape" ? KeyCode.Escape : KeyCode.Space);
        else if (verb == "stick" && Stick(arg)) { }
        else if (verb == "wait" && (arg == null || int.TryParse(arg, out frames)))
            frames = Math.Max(frames, 0);
        else
        {
            // show and quit run no frame.
            if (verb == "show") Show();
            else if (verb == "quit") Application.Quit();
            else if (verb != "") output.WriteLine(Usage);
            return;
        }
        // "wait 3" runs three frames; a quit requested part-way stops the rest.
        for (int i = 0; i < frames && !Quit; i++) Engine.Frame();
        // A scene that has just loaded gets its first frame, so its Start runs before the next tap.
        if (Engine.SceneLoads != loads && !Quit) Engine.Frame();
    }

    void Click(string name)
    {
        // Several taps can share a name: GameScene makes a "menu" and a "replay" in both the pause
        // and the out-of-time panel, so all of them are gathered and the first usable one wins.
        var taps = Scenes.Taps.Where(t => t.Key == name).Select(t => t.Value).ToArray();
        // Usable means enabled, in an active hierarchy and, for a toggle, interactable; the
        // buttons of a hidden panel fail the middle test.
        var widget = taps.FirstOrDefault(w => w != null && w.enabled && w.gameObject.activeInHierarchy
                                              && !(w is Toggle && !((Toggle)w).interactable));
        if (taps.Length == 0)
            output.WriteLine("no " + name + " here");
        else if (widget == null)
            output.WriteLine(name + " is disabled or hidden");
        else if (widget is Toggle)
        {
            // The settings toggle flips; its onValueChanged calls the handler.
            ((Toggle)widget).isOn = !((Toggle)widget).isOn;
        }
        else
            ((Button)widget).onClick.Invoke();
    }

    /// <summary>
    /// Returns false only for an unknown direction, so Run prints the usage. With no joystick in
    /// the scene the command still counts as handled and takes its frame.
    /// </summary>
    bool Stick(string direction)
    {
        var joystick = UnityEngine.Object.FindObjectOfType<CNJoystick>();
        var directions = new[] { "up", "down", "left", "right", "release" };
        int d = Array.IndexOf(directions, direction);
        if (d < 0) return false;
        if (joystick == null)
        {
            output.WriteLine("no joystick here");
            return true;
        }
        // The vectors line up with the directions array: d 2 ("left") gives (-1, 0, 0), and d 4
        // ("release") gives zero, which stops the joystick reporting. Each has length 1 or 0, so
        // the joystick passes it on unscaled.
        joystick.HeldDirection = new[] { new Vector3(0, 1, 0), new Vector3(0, -1, 0), new Vector3(-1, 0, 0), new Vector3(1, 0, 0), Vector3.zero }[d];
        return true;
    }

    /// <summary>
    /// With no LevelManager (the menu), it lists the visible widgets, button sprites and animator
    /// states; otherwise it draws the block grid and the HUD texts.
    /// </summary>
    public void Show()
    {
        output.WriteLine("== " + Application.loadedLevelName + " ==");
        var shown = Scenes.Shown.Where(g => g.activeInHierarchy).Select(g => g.name).ToArray();
        var manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
        if (manager == null)
        {
            output.WriteLine("visible: " + string.Join(", ", shown));
            output.WriteLine("music: " + Scenes.MusicImage.sprite + ", sound: " + Scenes.SoundImage.sprite
                             + ", settings: " + (Scenes.Settings.isOn ? "on" : "off"));
            output.WriteLine("animators: " + string.Join(", ", Scenes.Animators.Select(a => a.name + " " + a.state)));
            return;
        }
        var player = UnityEngine.Object.FindObjectOfType<Movement>();
        // A cell's index is row * BlocksPerRow + col: with 13 cells a row, row 2, col 0 is cell
        // 26.
        for (int row = 0; row < manager.Rows; row++)
        {
            var line = new StringBuilder();
            // Cell indices run toward smaller x, so each row is printed from its last cell.
            for (int col = manager.BlocksPerRow - 1; col >= 0; col--)
                line.Append(Cell(manager, row * manager.BlocksPerRow + col, player));
            output.WriteLine(line);
        }
        // UIManager sits on the LevelManager's object, as GameScene builds it.
        var ui = manager.GetComponent<UIManager>();
        output.WriteLine(ui.StageCountText.text + " | " + ui.ScoreText.text + " | lives: " + ui.LivesCount.text
                         + " | coins: " + ui.CoinCountText.text + " | time: " + UnityEngine.Object.FindObjectOfType<TimeCounter>().GetComponent<Text>().text);
        output.WriteLine("open: " + (shown.Length == 0 ? "none" : string.Join(", ", shown)));
        output.WriteLine("drop: " + (ui.BombDropButton.enabled ? "enabled" : "disabled")
                         + ", remote: " + (ui.RemoteBombButton.enabled ? "enabled" : "disabled"));
    }

    /// <summary>
    /// The checks run in priority order, so the player hides whatever else is on its cell. IsTaken
    /// 1 is a box, 3 a wall, 4 a bomb, and 2 with an object is '$' if that object carries
    /// CoinCollcetScript, else 'E'. After that come loose coins, the key, the door and a bonus; '.'
    /// is an empty cell.
    /// </summary>
    static char Cell(LevelManager manager, int i, Movement player)
    {
        var block = manager.Block[i];
        if (i == player.PlayerBlock) return 'P';
        if (block.IsTaken == 1) return 'B';
        if (block.IsTaken == 3) return '#';
        if (block.IsTaken == 4) return 'o';
        if (block.IsTaken == 2 && block.Obj != null) return block.Obj.GetComponent<CoinCollcetScript>() == null ? 'E' : '$';
        if (block.CoinObj != null) return '$';
        if (block.HasKey && block.KeyObj != null) return 'k';
        if (block.HasDoor) return 'D';
        return block.HasBonus ? '+' : '.';
    }
}
