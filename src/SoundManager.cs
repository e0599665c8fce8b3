/*
 * Keeps one set of AudioSources alive across scene loads and, every frame, sets their mute flags
 * from the loaded scene's name and the 0/1 music and sound preferences held by
 * GameController.instance. Because sources are muted rather than stopped, callers can still call
 * Play and stay silent when a preference is off. Scenes other than MenuScene and GameScene leave
 * every mute flag as it was.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource MenuBackgroundSound, LevelBackGroundSound, EnemySound, ButtonClick;
    public AudioSource CollectTimeBoostSound, TimerCounterSound, LevelCompleteSound, LevelOutOfTimeSound, CoinCollectSound, BonusCollectSound, FoundDorSound, FoundKeySound;
    public AudioSource PlayerDeathSound, PlayerRemoveLifeSound, BombSpawnSound, BombExplodeSound, EnemyDeathSound, DoorCreateEnemyWarningSound, EnemyBulletFireSound;

    void Awake()
    {
        MakeSingleton();
    }
    void MakeSingleton()
    {
        // A copy created when a scene loads again destroys its own GameObject, so the first
        // instance and its AudioSources survive.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    void Update()
    {
        // In the menu, level music and the timer sound are forced mute whatever the preferences.
        // Only menu music and the button click follow the settings, and the other effect sources
        // keep their last mute state.
        if (Application.loadedLevelName == "MenuScene")
        {
            LevelBackGroundSound.mute = true;
            TimerCounterSound.mute = true;
            if (GameController.instance.getMusic() == 1)
            {
                MenuBackgroundSound.mute = false;
            }
            else
            {
                MenuBackgroundSound.mute = true;
            }

            if (GameController.instance.getSound() == 1)
            {
                ButtonClick.mute = false;
            }
            else
            {
                ButtonClick.mute = true;
            }
        }
        if (Application.loadedLevelName == "GameScene")
        {
            // In the game scene, menu music is always muted. Level music follows the music
            // preference, and the effect sources follow the sound preference.
            MenuBackgroundSound.mute = true;
            if (GameController.instance.getMusic() == 1)
            {
                LevelBackGroundSound.mute = false;
            }
            else
            {
                LevelBackGroundSound.mute = true;
            }

            if (GameController.instance.getSound() == 1)
            {
                EnemySound.mute = false;
                ButtonClick.mute = false;
                CollectTimeBoostSound.mute = false;
                LevelCompleteSound.mute = false;
                LevelOutOfTimeSound.mute = false;
                CoinCollectSound.mute = false;
                BonusCollectSound.mute = false;
                FoundDorSound.mute = false;
                FoundKeySound.mute = false;
                PlayerDeathSound.mute = false;
                PlayerRemoveLifeSound.mute = false;
                BombSpawnSound.mute = false;
                BombExplodeSound.mute = false;
                EnemyDeathSound.mute = false;
                DoorCreateEnemyWarningSound.mute = false;
                EnemyBulletFireSound.mute = false;

            }
            else
            {
                EnemySound.mute = true;
                ButtonClick.mute = true;
                CollectTimeBoostSound.mute = true;
                TimerCounterSound.mute = true;
                LevelCompleteSound.mute = true;
                LevelOutOfTimeSound.mute = true;
                CoinCollectSound.mute = true;
                BonusCollectSound.mute = true;
                FoundDorSound.mute = true;
                FoundKeySound.mute = true;
                PlayerDeathSound.mute = true;
                PlayerRemoveLifeSound.mute = true;
                BombSpawnSound.mute = true;
                BombExplodeSound.mute = true;
                EnemyDeathSound.mute = true;
                DoorCreateEnemyWarningSound.mute = true;
                EnemyBulletFireSound.mute = true;
            }
        }
    }
}
