// The host's part, not the game's: builds MenuScene and GameScene in code, as their scene files
// would hold them, and the prefabs that they instantiate. The art is a blank placeholder.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The constructor builds every prefab once and registers the two scene builders. Engine runs a
/// builder on each load of its scene, which clears and refills Taps and Shown. MusicImage,
/// SoundImage, Settings and Animators are set only by MenuScene and keep pointing at the last
/// menu's objects.
/// </summary>
public class Scenes
{
    /// <summary>What a player can tap in the current scene, by name: buttons and the settings toggle.</summary>
    public readonly List<KeyValuePair<string, Behaviour>> Taps = new List<KeyValuePair<string, Behaviour>>();
    /// <summary>The widgets and panels that the view lists while they are visible.</summary>
    public readonly List<GameObject> Shown = new List<GameObject>();
    public Image MusicImage, SoundImage;
    public Toggle Settings;
    public Animator[] Animators;

    /// <summary>
    /// Made once in the constructor and shared by every later load: prefabs are kept out of the
    /// scene, so LoadScene does not destroy them.
    /// </summary>
    readonly GameObject box, coin, randomCoin, obstacle, key, door, bomb, remoteBomb, enemyBomb, doorEnemy;
    readonly GameObject[] enemies, otherEnemies, powerUps;
    /// <summary>
    /// Row i belongs to powerUps[i] in the constructor's name list. Row 0 is SpeedBonus (score 5,
    /// speed 5), row 1 RangeBonus (range 1) and row 2 LivesBonus (one life); the last three add
    /// score only.
    /// </summary>
    readonly int[][] powerUpValues =
    {
        // score, range, speed, life
        new[] { 5, 0, 5, 0 }, new[] { 5, 1, 0, 0 }, new[] { 5, 0, 0, 1 },
        new[] { 5, 0, 0, 0 }, new[] { 5, 0, 0, 0 }, new[] { 5, 0, 0, 0 },
    };

    /// <summary>
    /// Needs Engine.Reset to have run, as Game does, because Prefab and AddScene write into the
    /// engine. The order matters: the effect comes before the coins and enemies that use it, the
    /// explosions before the bombs, and the enemy bomb and bullet before the other enemies that
    /// carry them.
    /// </summary>
    public Scenes()
    {
        // One particle effect is shared by the coins, the enemies and the enemy-killing explosion.
        var effect = Prefab("DestroyEffect").AddComponent<ParticleSystem>();
        effect.startLifetime = 1;
        obstacle = Prefab("Obstacle");
        box = Prefab("Box", "Box");
        // The box is a solid collider the size of a full cell. The player's collider is solid too,
        // so the pair gets collision messages rather than trigger messages.
        Collider(box, 1, false);
        coin = Coin("Coin", effect);
        randomCoin = Coin("RandomCoin", effect);
        key = Prefab("Key");
        door = Prefab("Door");
        powerUps = new[] { "SpeedBonus", "RangeBonus", "LivesBonus", "RemoteBombBonus", "TimeCollectBonus", "PutMultipleBombPower" }
            .Select(n => Prefab(n)).ToArray();

        // Explosion triggers are a little smaller than a cell (0.9), so two boxes one cell apart
        // (distance 1, half-sizes summing to 0.9) don't overlap.
        var explosion = Prefab("Explosion", "Explosion");
        Collider(explosion, 0.9f, true);
        var blast = explosion.AddComponent<ParticleSystem>();
        blast.startLifetime = 0.5f;
        // With destroyOnStop, each woken copy destroys itself after startLifetime: 0.5 s, or 30
        // frames at timeScale 1.
        blast.destroyOnStop = true;
        var explodeEnemies = Prefab("ExplodeEnemies");
        Collider(explodeEnemies, 0.9f, true);
        explodeEnemies.AddComponent<EliminateEnemies>().DestroyEffect = effect;

        // All three bomb kinds share the same two explosion prefabs.
        bomb = Prefab("Bomb");
        var b = bomb.AddComponent<Bomb>();
        b.Explosion = explosion;
        b.ExplodeEnemies = explodeEnemies;
        remoteBomb = Prefab("RemoteBomb");
        var r = remoteBomb.AddComponent<RemoteBomb>();
        r.Explosion = explosion;
        r.ExplodeEnemies = explodeEnemies;
        enemyBomb = Prefab("EnemyBomb");
        var e = enemyBomb.AddComponent<EnemyBomb>();
        e.Explosion = explosion;
        e.ExplodeEnemies = explodeEnemies;

        var bullet = Prefab("EnemyBullet");
        Collider(bullet, 0.3f, true);
        bullet.AddComponent<EnemyBullet>();

        // The follower gets its own tag and component, not the Enemy tag and EnemyMovement of the
        // other enemies.
        var follower = Prefab("EnemyThree", "EnemyFollowPlayer");
        Collider(follower, 0.8f, true);
        follower.AddComponent<EnemyFollowPlayer>().DestroyEffect = effect;
        // This order matches EnemyOneObj through EnemyFourObj in GameScene.
        enemies = new[] { Enemy("EnemyOne", false, effect), Enemy("EnemyTwo", true, effect), follower, Enemy("EnemyFour", true, effect) };
        otherEnemies = new GameObject[5];
        // i > 1 makes indices 2, 3 and 4 smart. Even indices get a bomb dropper and odd ones a
        // gun: OtherEnemy0 is a plain bomber, OtherEnemy1 a plain gunner, OtherEnemy3 a smart
        // gunner.
        for (int i = 0; i < otherEnemies.Length; i++)
        {
            otherEnemies[i] = Enemy("OtherEnemy" + i, i > 1, effect);
            if (i % 2 == 0)
                otherEnemies[i].AddComponent<EnemyBombManager>().BombPrefab = enemyBomb;
            else
                otherEnemies[i].AddComponent<EnemyGun>().EnemyBulletGo = bullet;
        }
        doorEnemy = Enemy("DoorEnemy", false, effect);

        // Registration order gives MenuScene index 0 and GameScene index 1.
        Engine.AddScene("MenuScene", MenuScene);
        Engine.AddScene("GameScene", GameScene);
    }

    /// <summary>
    /// Runs inside Engine.LoadScene while building is set, so the components added here are woken
    /// together once the builder returns.
    /// </summary>
    void MenuScene()
    {
        Clear();
        var control = new GameObject("GameController");
        control.AddComponent<GameController>();
        var sound = control.AddComponent<SoundManager>();
        // Each source gets its own object, named after its field, so a played sound shows its name.
        foreach (var f in typeof(SoundManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
            f.SetValue(sound, Make(f.Name, control.transform).AddComponent<AudioSource>());

        var menu = new GameObject("MenuController").AddComponent<MenuController>();
        // With shown set to true, Make lists the object in Shown, so Show prints it while it is
        // active.
        menu.GameTitleText = Make("title", null, true, true);
        menu.GamePlayButton = Tap("play", menu.GamePlay).gameObject;
        menu.MoreGameButton = Tap("more", menu.MoreGameOption).gameObject;
        // Panels start inactive; the taps parented to them fail Click's activeInHierarchy test
        // until a handler shows the panel.
        menu.ExitPanel = Make("exit panel", null, false, true);
        Tap("exit-yes", menu.ExitYes, menu.ExitPanel);
        Tap("exit-no", menu.ExitNo, menu.ExitPanel);
        menu.InformationPanel = Make("info panel", null, false, true);
        Tap("info-close", menu.InforMationPanelClose, menu.InformationPanel);
        menu.MoreGameOptionPanel = Make("more panel", null, false, true);
        Tap("more-close", menu.MoreGameOptionPanelClose, menu.MoreGameOptionPanel);
        // The link handler gets a fixed placeholder address.
        Tap("link", () => menu.GameLinkOpen("https://example.com/more-games"), menu.MoreGameOptionPanel);
        Tap("rate", menu.RateUs, menu.MoreGameOptionPanel);
        // Tap doesn't add to Shown, so the two main buttons are added here to be listed.
        foreach (var g in new[] { menu.GamePlayButton, menu.MoreGameButton }) Shown.Add(g);

        var settings = Make("settings", null, true, true);
        // One toggle, held by the menu and by this class for Show and Click.
        Settings = menu.setting = settings.AddComponent<Toggle>();
        // Each change of the toggle, tapped or set by a script, calls the handler with the scene's 0.5 s.
        Settings.onValueChanged.AddListener(on => menu.OpenSettingOnOff(0.5f));
        // Added by hand because Tap makes only buttons; Click flips the toggle's isOn instead of
        // invoking onClick.
        Taps.Add(new KeyValuePair<string, Behaviour>("settings", Settings));
        // The music, sound and information buttons sit in the settings widget and hide with it.
        var music = Tap("music", menu.MusicOnOff, settings);
        var soundButton = Tap("sound", menu.SoundOnOff, settings);
        var info = Tap("info", menu.InforMationPanelOpen, settings);
        MusicImage = music.gameObject.AddComponent<Image>();
        SoundImage = soundButton.gameObject.AddComponent<Image>();
        // Animators are kept in the order music, sound, info, which the Set calls below rely on.
        Animators = new[] { music, soundButton, info }.Select(t => t.gameObject.AddComponent<Animator>()).ToArray();
        // The menu's fields are private, so they are filled through Set.
        Set(menu, "MusicButton", music);
        Set(menu, "SoundButton", soundButton);
        Set(menu, "MusicButtonSprite", new[] { new Sprite("MusicOff"), new Sprite("MusicOn") });
        Set(menu, "SoundButtonSprite", new[] { new Sprite("SoundOff"), new Sprite("SoundOn") });
        Set(menu, "musicAnim", Animators[0]);
        Set(menu, "soundAnim", Animators[1]);
        Set(menu, "infoAnim", Animators[2]);

        new GameObject("InterstitialAdForPlay").AddComponent<InterstitialAdForPlay>();
    }

    void GameScene()
    {
        Clear();
        // The tag lets Camera.main find this camera.
        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>().orthographicSize = 6;
        var cameraMovement = cameraObject.AddComponent<CameraMovement>();
        cameraMovement.MinX = -2;
        cameraMovement.MaxX = 2;
        cameraMovement.MinY = -1;
        cameraMovement.MaxY = 1;

        // Made before LevelManager, so LevelManager.Start comes after TimeCounter.Start.
        var timer = new GameObject("time");
        timer.AddComponent<Text>();
        timer.AddComponent<TimeCounter>();

        var managerObject = new GameObject("LevelManager");
        var manager = managerObject.AddComponent<LevelManager>();
        // UIManager shares the LevelManager's object; Game.Show reaches it with GetComponent.
        var ui = managerObject.AddComponent<UIManager>();

        var player = new GameObject("Player") { tag = "Player" };
        var movement = player.AddComponent<Movement>();
        player.AddComponent<BombManager>().BombPrefab = bomb;
        var remote = player.AddComponent<RemoteBombManager>();
        remote.BombPrefab = remoteBomb;
        player.AddComponent<PlayerDamage>().Lives = 3;
        // A solid (non-trigger) box, slightly smaller than a cell.
        Collider(player, 0.8f, false);
        // The scene's only joystick; Game.Stick finds it with FindObjectOfType.
        ui.MovementJoystick = new GameObject("Joystick").AddComponent<CNJoystick>();

        // These texts are active but not listed in Shown; Show prints them through the UIManager
        // instead.
        ui.StageCountText = Make("stage").AddComponent<Text>();
        ui.ScoreText = Make("score").AddComponent<Text>();
        ui.HighScoreText = Make("high score").AddComponent<Text>();
        ui.LivesCount = Make("lives").AddComponent<Text>();
        ui.CoinCountText = Make("coins").AddComponent<Text>();
        ui.StageText = Make("stage banner", null, true, true);
        ui.HandPressIcon = Make("hand icon", null, true, true);
        ui.GetReadyPanel = Make("get-ready panel", null, true, true);
        ui.GetReadyPanel.AddComponent<Animator>();
        Tap("ready", ui.GetReadyPanelGone, ui.GetReadyPanel);

        ui.BombDropButton = Tap("bomb", ui.DropBomb);
        // The same button is stored twice, as a Button and as its GameObject; the pause button
        // below is stored the same way.
        ui.DropBombButton = ui.BombDropButton.gameObject;
        ui.DropBombButton.AddComponent<Image>();
        ui.BombDropButtonSprite = new[] { new Sprite("BombReady"), new Sprite("BombDropped") };
        ui.PauseGameButton = Tap("pause", ui.Pause);
        ui.PauseButton = ui.PauseGameButton.gameObject;
        // One button shared by UIManager and Movement, wired to the player's remote-bomb manager.
        ui.RemoteBombButton = movement.DropRemoteBombButton = Tap("remote", remote.SpawnRemoteBomb);

        ui.PausePanel = Make("pause panel", null, false, true);
        ui.PausePanelScoreText = Make("pause score", ui.PausePanel.transform).AddComponent<Text>();
        Tap("resume", ui.ResumeGame, ui.PausePanel);
        Tap("pause-close", ui.PausePanelClose, ui.PausePanel);
        ui.OutOfTimePanel = Make("out-of-time panel", null, false, true);
        // A child of the out-of-time panel, so it is visible only when both it and the panel are
        // active.
        ui.tvInsufficientCoint = Make("insufficient coins", ui.OutOfTimePanel.transform, false, true);
        Tap("more-time", ui.PayCoinsForTakeMoreTime, ui.OutOfTimePanel);
        // Each panel gets its own "menu" and "replay" taps under the same names; Game.Click picks
        // the first usable one.
        foreach (var panel in new[] { ui.PausePanel, ui.OutOfTimePanel })
        {
            Tap("menu", ui.GotoMenuScene, panel);
            Tap("replay", ui.ReplayLevel, panel);
        }

        var loading = Make("loading").AddComponent<Loading>();
        loading.loadingTime = 4;
        loading.loadingBar = loading.gameObject.AddComponent<Image>();
        new GameObject("InterstitialAdForRestart").AddComponent<InterstitialAdForRestart>();

        manager.Box = box;
        manager.Coin = coin;
        manager.Obstacle = obstacle;
        manager.Player = player;
        manager.Key = key;
        manager.Door = door;
        manager.Rows = 11;
        manager.Blocksize = 1;
        manager.FindKey = manager.FindDoor = manager.KillAllEnemies = true;
        // Finishing a level reloads this same scene.
        manager.NextLevel = "GameScene";
        manager.Enemy = new[]
        {
            new LevelManager.EnemiesVars { EnemyOneObj = enemies[0], EnemyTwoObj = enemies[1], EnemyThreeObj = enemies[2], EnemyFourObj = enemies[3] },
        };
        manager.OtherEnemy = otherEnemies.Select(o => new LevelManager.EnemiesOtherVars { OtherEnemyObj = o }).ToArray();
        manager.DoorEnemy = new[] { new LevelManager.DoorEnemiesVars { DoorEnemyObj = doorEnemy, Amount = 2 } };
        manager.RandomCoins = new[] { new LevelManager.CoinsRandomVars { CoinRandomObj = randomCoin } };
        // Select's index pairs powerUps[i] with powerUpValues[i], so both need the same length
        // (six here); a longer name list would throw IndexOutOfRangeException.
        manager.Bonus = powerUps.Select((p, i) => new LevelManager.BonusVars
        {
            Obj = p, Score = powerUpValues[i][0], Range = powerUpValues[i][1], Speed = powerUpValues[i][2], Life = powerUpValues[i][3],
        }).ToArray();
    }

    void Clear()
    {
        // Drops the last scene's entries before the builder adds new ones, so Click can't reach
        // widgets of a scene that is gone.
        Taps.Clear();
        Shown.Clear();
    }

    /// <summary>
    /// The parent is set before SetActive; a child of an inactive panel is active itself but not in
    /// an active hierarchy.
    /// </summary>
    GameObject Make(string name, Transform parent = null, bool active = true, bool shown = false)
    {
        var g = new GameObject(name);
        g.transform.parent = parent;
        g.SetActive(active);
        if (shown) Shown.Add(g);
        return g;
    }

    /// <summary>
    /// A null parent leaves the button at the root. The button can be tapped by name but is not
    /// listed in Shown.
    /// </summary>
    Button Tap(string name, UnityAction action, GameObject parent = null)
    {
        var button = Make(name, parent == null ? null : parent.transform).AddComponent<Button>();
        button.onClick.AddListener(action);
        Taps.Add(new KeyValuePair<string, Behaviour>(name, button));
        return button;
    }

    /// <summary>
    /// Every prefab gets a Renderer and the given tag, "Untagged" by default.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        var g = Engine.CreatePrefab(name);
        g.tag = tag;
        g.AddComponent<Renderer>();
        return g;
    }

    /// <summary>
    /// A square box, size by size, before the object's scale is applied.
    /// </summary>
    static void Collider(GameObject g, float size, bool trigger)
    {
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(size, size);
        c.isTrigger = trigger;
    }

    static GameObject Coin(string name, ParticleSystem effect)
    {
        // CoinObject points at the prefab itself. Engine.Clone maps references to the source
        // object onto the copy, so each clone's CoinObject is that clone.
        var g = Prefab(name, "Coin");
        Collider(g, 0.5f, true);
        var c = g.AddComponent<CoinCollcetScript>();
        c.CoinObject = g;
        c.CoinsDestroyEffect = effect;
        return g;
    }

    static GameObject Enemy(string name, bool smart, ParticleSystem effect)
    {
        var g = Prefab(name, "Enemy");
        Collider(g, 0.8f, true);
        var e = g.AddComponent<EnemyMovement>();
        e.SmartMovement = smart;
        e.DestroyEffect = effect;
        return g;
    }

    // Private inspector fields, filled in as Unity's serializer would.
    static void Set(object target, string field, object value)
    {
        // Fields are looked up by exact name; an unknown name makes GetField return null, and
        // SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
