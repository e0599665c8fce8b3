using UnityEngine;

/// <summary>
/// The player's lives. A lost life sends the player back to its starting cell; the last one ends
/// the game.
/// </summary>
public class PlayerDamage : MonoBehaviour
{
    public int Lives = 3;
    private Movement Player;
    private LevelManager Manager;

    private void Awake()
    {
        Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        Player = gameObject.GetComponent<Movement>();
    }

    public void TakeLife()
    {
        Lives--;
        if (Lives > 0)
        {
            SoundManager.instance.PlayerRemoveLifeSound.Play();
            Player.transform.position = Manager.Block[Player.StartingBlock].Pos;
            Player.PlayerBlock = Player.StartingBlock;
            Player.Moving = false;
        }
        else
        {
            SoundManager.instance.PlayerDeathSound.Play();
            Application.LoadLevel("MenuScene");
        }
    }
}
