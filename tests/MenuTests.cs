/*
 * Drives the main menu. It checks the first-launch defaults in PlayerPrefs and their survival
 * across a restart on the same prefs file. It covers Play's click sound, ad request and scene
 * load, and the settings toggle with its staggered animators and its lock while they run. Escape
 * handling, the music and sound toggles with their mutes, the info and more-games panels with
 * their links, and the exit panel are also checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Returns the names of the harness's listed menu objects that are active, in list order, so
    /// asserts can compare exact sets of shown items.
    /// </summary>
    static string[] Visible(World w)
    {
        return w.Game.Scenes.Shown.Where(g => g.activeInHierarchy).Select(g => g.name).ToArray();
    }

    [Fact]
    public void FirstLaunchWritesTheDefaultsOnceAndSettingsSurviveARestart()
    {
        using (var w = new World())
        {
            // The defaults on first launch: HighScore, Coins and remotebomb 0, music and sound 1.
            foreach (var key in new[] { "HighScore", "Coins", "remotebomb" }) Assert.Equal(0, PlayerPrefs.GetInt(key));
            Assert.Equal(1, PlayerPrefs.GetInt("music"));
            Assert.Equal(1, PlayerPrefs.GetInt("sound"));
            w.Run("click music");
            // LevelNo is set directly, and Restart builds a new game on the same file, so music
            // off and level 3 have to come back from the file.
            PlayerPrefs.SetInt("LevelNo", 3);
            w.Restart();
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.Equal("MusicOff", w.Game.Scenes.MusicImage.sprite.name);
            w.Run("click play");
            Assert.Equal("LEVEL : 3", w.UI.StageCountText.text);
        }
    }

    [Fact]
    public void PlayClicksAsksForTheAdAndLoadsTheGame()
    {
        using (var w = new World())
        {
            const string failure = "log: Interstitial failed to load: No ad network is reachable here";
            Assert.Contains(failure, w.Printed);
            // Clearing the output drops the launch's own ad failure, so Play has to print exactly
            // the click, the load and a new failure, in that order.
            w.Output.GetStringBuilder().Clear();
            w.Run("click play");
            Assert.Equal(new[] { "sound: ButtonClick", "scene: GameScene", failure }, w.Printed.Trim().Split('\n').Select(l => l.Trim()));
            // The ad holder is still set after the scene load.
            Assert.NotNull(InterstitialAdForRestart.instance);
        }
    }

    [Fact]
    public void PlayWithTheSoundOffMakesNoClick()
    {
        using (var w = new World())
        {
            w.Run("click sound");
            w.Output.GetStringBuilder().Clear();
            w.Run("click play");
            Assert.DoesNotContain("ButtonClick", w.Printed);
            Assert.Equal("GameScene", w.Scene);
        }
    }

    [Fact]
    public void SettingsToggleStaggersItsAnimations()
    {
        using (var w = new World())
        {
            var s = w.Game.Scenes;
            w.Run("click settings");
            // Opening the settings starts the information animator first and locks the toggle
            // while the sequence runs.
            Assert.True(s.Settings.isOn);
            Assert.Equal("InformationOnAnimation", s.Animators[2].state);
            Assert.False(s.Settings.interactable);
            w.Run("click settings");
            // A second click while locked is refused and logged.
            Assert.Contains("settings is disabled or hidden", w.Printed);
            // At 38 waits sound has started but music is still idle; by 58 music has started and
            // the toggle is unlocked again.
            w.Run("wait 38");
            Assert.Equal("SoundOnAnimation", s.Animators[1].state);
            Assert.Equal("MusicIdleAnim", s.Animators[0].state);
            w.Run("wait 20");
            Assert.Equal("MusicOnAnimation", s.Animators[0].state);
            Assert.True(s.Settings.interactable && s.Settings.enabled);

            // Closing runs the other way: music turns off first, then sound and information within
            // 60 waits.
            w.Run("click settings");
            Assert.False(s.Settings.isOn);
            Assert.Equal("MusicOnAnimationOff", s.Animators[0].state);
            w.Run("wait 60");
            Assert.Equal("SoundOnAnimationOff", s.Animators[1].state);
            Assert.Equal("InformationOnAnimationOff", s.Animators[2].state);
            Assert.True(s.Settings.interactable);
        }
    }

    [Fact]
    public void EscapeClosesTheOpenSettingsElseOpensTheExitPanel()
    {
        using (var w = new World())
        {
            // With the settings open, escape closes them and shows no exit panel.
            w.Run("click settings", "wait 60", "key escape");
            Assert.False(w.Game.Scenes.Settings.isOn);
            Assert.DoesNotContain("exit panel", Visible(w));
            w.Run("wait 60");
            Assert.Equal("InformationOnAnimationOff", w.Game.Scenes.Animators[2].state);
            Assert.Equal("MusicOnAnimationOff", w.Game.Scenes.Animators[0].state);
            // Only with the settings closed does escape show the exit panel, alone.
            w.Run("key escape");
            Assert.Equal(new[] { "exit panel" }, Visible(w));
        }
    }

    [Fact]
    public void MusicAndSoundButtonsFlipTheSettingAndTheMutes()
    {
        using (var w = new World())
        {
            var s = w.Game.Scenes;
            w.Run("click music", "click sound");
            Assert.Equal(0, PlayerPrefs.GetInt("music"));
            Assert.Equal(0, PlayerPrefs.GetInt("sound"));
            Assert.Equal("MusicOff", s.MusicImage.sprite.name);
            Assert.Equal("SoundOff", s.SoundImage.sprite.name);
            // Turning both settings off mutes the menu music and the click sound.
            Assert.True(SoundManager.instance.MenuBackgroundSound.mute && SoundManager.instance.ButtonClick.mute);
            w.Run("click music");
            Assert.Equal("MusicOn", s.MusicImage.sprite.name);
            Assert.False(SoundManager.instance.MenuBackgroundSound.mute);

            // In GameScene the menu music is muted, the level music follows the setting and the
            // sounds are muted while the sound setting is off.
            w.Run("click play");
            Assert.True(SoundManager.instance.MenuBackgroundSound.mute);
            Assert.False(SoundManager.instance.LevelBackGroundSound.mute);
            // BombSpawnSound stays muted because sound was left off.
            Assert.True(SoundManager.instance.BombSpawnSound.mute);
        }
    }

    [Fact]
    public void MusicAndSoundFlipOnlyZeroAndOne()
    {
        using (var w = new World())
        {
            // The toggles leave any value other than 0 or 1 unchanged.
            PlayerPrefs.SetInt("music", 2);
            PlayerPrefs.SetInt("sound", 3);
            w.Run("click music", "click sound");
            Assert.Equal(2, PlayerPrefs.GetInt("music"));
            Assert.Equal(3, PlayerPrefs.GetInt("sound"));
        }
    }

    [Fact]
    public void InformationAndMoreGamesPanelsOpenCloseAndOpenLinks()
    {
        using (var w = new World())
        {
            var menu = new[] { "title", "play", "more", "settings" };
            // Each panel hides the four menu items while it is open, and closing it restores
            // exactly those four.
            w.Run("click info");
            Assert.Equal(new[] { "info panel" }, Visible(w));
            w.Run("click info-close");
            Assert.Equal(menu, Visible(w));
            w.Run("click more");
            Assert.Equal(new[] { "more panel" }, Visible(w));
            // The link and rate buttons each print a url line before the panel closes.
            w.Run("click link", "click rate", "click more-close");
            Assert.Contains("url: https://example.com/more-games", w.Printed);
            Assert.Contains("url: market://details?id=com.example.arcadegame", w.Printed);
            Assert.Equal(menu, Visible(w));
        }
    }

    [Fact]
    public void EscapeOpensTheExitPanelNoRestoresTheMenuYesQuits()
    {
        using (var w = new World())
        {
            w.Run("key escape");
            Assert.Equal(new[] { "exit panel" }, Visible(w));
            // No restores the four menu items, and yes sets Game.Quit.
            w.Run("click exit-no");
            Assert.Equal(new[] { "title", "play", "more", "settings" }, Visible(w));
            w.Run("key escape", "click exit-yes");
            Assert.True(w.Game.Quit);
        }
    }
}
