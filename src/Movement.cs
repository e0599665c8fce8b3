using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player. It walks one cell of Manager.Block at a time, as EnemyMovement does, and takes the
/// power-up, key or door of the cell it arrives on.
/// </summary>
public class Movement : MonoBehaviour
{
    [HideInInspector]
    public int Speed = 10;
    [HideInInspector]
    public int PlayerBlock;
    [HideInInspector]
    public int StartingBlock;
    [HideInInspector]
    public bool Moving;
    [HideInInspector]
    public bool IsPlayerPutMultipleBombPower;
    public Button DropRemoteBombButton;
    private Vector3 NextPos;
    private Vector3 MovingAmount;
    private Transform MyTransform;
    private LevelManager Manager;

    private void Awake()
    {
        Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        MyTransform = gameObject.transform;
    }

    // Up and down are a row away. Cell indices run toward smaller x along a row, so left is the
    // next index and right the one before.
    public void MoveUP() { MoveTo(PlayerBlock - Manager.BlocksPerRow); }
    public void MoveDown() { MoveTo(PlayerBlock + Manager.BlocksPerRow); }
    public void MoveLeft() { MoveTo(PlayerBlock + 1); }
    public void MoveRight() { MoveTo(PlayerBlock - 1); }

    /// <summary>
    /// Starts one step unless a step is under way. Boxes (1), walls and pillars (3) and bombs (4)
    /// are not entered; enemies and coins (2) are. PlayerBlock is the destination from the start.
    /// </summary>
    private void MoveTo(int block)
    {
        int taken = Manager.Block[block].IsTaken;
        if (Moving || taken == 1 || taken == 3 || taken == 4)
            return;

        PlayerBlock = block;
        NextPos = Manager.Block[block].Pos;
        // A per-frame step as in EnemyMovement: BlockSize 1 and Speed 10 give 0.01, so 100 frames.
        float step = (LevelManager.BlockSize * Speed) * 0.001f;
        MovingAmount = Vector3.zero;
        if (NextPos.x == MyTransform.position.x)
            MovingAmount.y = NextPos.y > MyTransform.position.y ? step : -step;
        else
            MovingAmount.x = NextPos.x > MyTransform.position.x ? step : -step;
        Moving = true;
    }

    private void Update()
    {
        if (!Moving || Manager.GamePaused || !Manager.GameReady)
            return;

        Vector3 pos = MyTransform.position + MovingAmount;
        // Snaps onto the cell once the step reaches or passes it.
        if ((MovingAmount.x > 0 && pos.x >= NextPos.x) || (MovingAmount.x < 0 && pos.x <= NextPos.x)
            || (MovingAmount.y > 0 && pos.y >= NextPos.y) || (MovingAmount.y < 0 && pos.y <= NextPos.y))
        {
            MyTransform.position = new Vector3(NextPos.x, NextPos.y, MyTransform.position.z);
            Moving = false;
            ArriveOnBlock(Manager.Block[PlayerBlock]);
        }
        else
        {
            MyTransform.position = pos;
        }
    }

    private void ArriveOnBlock(LevelManager.BlockVars block)
    {
        if (block.HasBonus)
        {
            BombManager bombs = GetComponent<BombManager>();
            UIManager.LevelScore += block.ScoreBonus;
            bombs.BombRange += block.RangeBonus;
            GetComponent<RemoteBombManager>().BombRange += block.RangeBonus;
            bombs.BombingReload -= block.ReloadBonus;
            Speed += block.SpeedBonus;
            GetComponent<PlayerDamage>().Lives += block.LifeBonus;
            if (block.BonusObjName == "TimeCollectBonus")
            {
                TimeCounter.instance.AddTime(20);
                SoundManager.instance.CollectTimeBoostSound.Play();
            }
            else
            {
                if (block.BonusObjName == "PutMultipleBombPower")
                {
                    IsPlayerPutMultipleBombPower = true;
                    bombs.BombingType = BombManager.BombingTypes.Reload;
                }
                SoundManager.instance.BonusCollectSound.Play();
            }
            Destroy(block.BonusObj);
            block.HasBonus = false;
        }

        if (block.HasKey && Manager.KeyHidden)
        {
            SoundManager.instance.FoundKeySound.Play();
            Destroy(block.KeyObj);
            Manager.KeyHidden = false;
        }

        // The door opens with the key (where the level hides one) and, where KillAllEnemies is set,
        // once every enemy is dead. The steps are those of UIManager's bonus-level end.
        if (block.HasDoor && (!Manager.FindKey || !Manager.KeyHidden)
            && (!Manager.KillAllEnemies || Manager.EnemiesDead >= Manager.EnemiesAmount))
        {
            SoundManager.instance.LevelCompleteSound.Play();
            GameController.instance.SetHighScores(UIManager.MainScore);
            GameController.instance.SetCoinsHighScores(GameController.instance.CoinCounter);
            TimeCounter.instance.StopCount();
            UIManager.StageCounter++;
            GameController.instance.SetSelectedLevel(UIManager.StageCounter);
            Application.LoadLevel(Manager.NextLevel);
        }
    }
}
