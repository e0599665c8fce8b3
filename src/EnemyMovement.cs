/*
 * Walks an enemy over the LevelManager's cell grid one neighbouring cell at a time, without
 * chasing the player. Update either calls SearchForDestination, which collects neighbours not
 * marked 1, 3 or 4 and hands them to RandomDirection, or adds MovingAmount each frame until the
 * position reaches NextPos. RandomDirection frees the old cell, claims the new one in
 * Manager.Block and sets the step and animation. Touching the player costs a life, and an
 * explosion kills the enemy for score.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    /// <summary>
    /// Step size is BlockSize * Speed * 0.001 per frame. The default of 10 moves 1% of a cell each
    /// frame, about 100 frames per cell, independent of Time.deltaTime.
    /// </summary>
    public int Speed = 10;
    [HideInInspector]
    public int BlockNumber;
    public bool SmartMovement;
    [HideInInspector]
    public Animator animator;
    public bool Animate;
    [HideInInspector]
    public bool IsMoving;
    [HideInInspector]
    public int[] TargetBlocks;
    [HideInInspector]
    public Vector3 NextPos;
    [HideInInspector]
    public Vector3 MovingAmount;
    [HideInInspector]
    public bool FoundDirection;
    [HideInInspector]
    public int LastDirection;
    [HideInInspector]
    public Transform MyTransform;
    [HideInInspector]
    public LevelManager Manager;
    [HideInInspector]
    public PlayerDamage Damage;
    [HideInInspector]
    public Movement Player;


    public ParticleSystem DestroyEffect;

    public int ScoreOnKill = 10;

    private void Awake()
    {
        Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        Damage = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;
        Player = FindObjectOfType(typeof(Movement)) as Movement;
        MyTransform = gameObject.transform;

        if (Animate)
        {
            // With Animate set, an Animator must be present; state 0 is set before any step.
            animator = gameObject.GetComponent<Animator>();
            animator.SetInteger("Movement", 0);
        }

       // Schedules RandomDirection every 5 seconds after a 5-second delay; it acts only if
       // TargetBlocks holds candidates at that moment.
       InvokeRepeating("RandomDirection", 5f, 5f);


    }

    private void Update()

     
        
    {
        // Searching and stepping both wait while the manager is paused or not ready.
        if (!IsMoving && !Manager.GamePaused && Manager.GameReady)
        {
            SearchForDestination();
        }
        else if (!Manager.GamePaused && Manager.GameReady)
        {
            if (MyTransform.position.x == NextPos.x && MyTransform.position.y == NextPos.y)
            {
                IsMoving = false;
                return;
            }


            // The step is added first; the checks below then decide whether the walk has ended.
            MyTransform.position = new Vector3(
                (MyTransform.position.x + MovingAmount.x),
                (MyTransform.position.y + MovingAmount.y),
                MyTransform.position.z );




            // Each check adds one more step to the already-moved position, so the enemy snaps once
            // less than a step remains. With a step of 0.01 toward x 3.0: at 2.985, 2.995 < 3.0,
            // so it continues; at 2.995, 3.005 ≥ 3.0, so x becomes exactly 3.0 and IsMoving
            // clears.
            if (MovingAmount.x > 0)
            {
                if (MyTransform.position.x + MovingAmount.x >= NextPos.x)
                {
                    MyTransform.position = new Vector3(NextPos.x, MyTransform.position.y, MyTransform.position.z);
                    IsMoving = false;
                }
            }
            if (MovingAmount.x < 0)
            {
                if (MyTransform.position.x + MovingAmount.x <= NextPos.x)
                {
                    MyTransform.position = new Vector3(NextPos.x,
                                    MyTransform.position.y,
                                     MyTransform.position.z);
                    IsMoving = false;
                  
                }
            }
            if (MovingAmount.y > 0)
            {
                if (MyTransform.position.y + MovingAmount.y >= NextPos.y)
                {
                    MyTransform.position = new Vector3(MyTransform.position.x, NextPos.y, MyTransform.position.z);
                    IsMoving = false;

                }
            }
            if (MovingAmount.y < 0)
            {
                if (MyTransform.position.y + MovingAmount.y <= NextPos.y)
                {
                    MyTransform.position = new Vector3(MyTransform.position.x, NextPos.y, MyTransform.position.z);
                    IsMoving = false;

                }


            }
             }
        

    }

    private void SearchForDestination()
    {

        // After its first step, a non-smart enemy prefers the cell at BlockNumber + LastDirection;
        // if that cell is not marked 1, 3 or 4, it is the single candidate.
        if (FoundDirection && !SmartMovement)
        {
           
            //not smart movement
            if (Manager.Block[BlockNumber + LastDirection].IsTaken != 1 &&
                Manager.Block[BlockNumber + LastDirection].IsTaken != 3 && Manager.Block[BlockNumber + LastDirection].IsTaken != 4)
            {
                List<int> t = new List<int>(TargetBlocks);
                t.Add((BlockNumber + LastDirection));
                TargetBlocks = t.ToArray();
                RandomDirection();


            }
            else
            {
                // Otherwise the four row-major neighbours are checked: ±BlocksPerRow for adjacent
                // rows and ±1 for the next and previous index. For example, 23 with BlocksPerRow
                // 11 gives 12, 34, 22 and 24. No bounds check is made, so BlockNumber must keep
                // these inside Manager.Block.
                int a = BlockNumber - Manager.BlocksPerRow;
                if (Manager.Block[a].IsTaken != 1 &&
                Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber + Manager.BlocksPerRow;
                if (Manager.Block[a].IsTaken != 1 &&
                Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber - 1;
                if (Manager.Block[a].IsTaken != 1 &&
                Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber + 1;
                if (Manager.Block[a].IsTaken != 1 &&
                Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();


                }

                RandomDirection();
            }
        }

        else
        {
           
                //Search for target blocks
                int a = BlockNumber - Manager.BlocksPerRow;
                // SmartMovement, or no earlier step, skips the straight-ahead preference and
                // weighs all four open neighbours equally.
                if (Manager.Block[a].IsTaken != 1 &&
                    Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber + Manager.BlocksPerRow;
                if (Manager.Block[a].IsTaken != 1 &&
                    Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber - 1;
                if (Manager.Block[a].IsTaken != 1 &&
                    Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                a = BlockNumber + 1;
                if (Manager.Block[a].IsTaken != 1 &&
                    Manager.Block[a].IsTaken != 3 && Manager.Block[a].IsTaken != 4)
                {
                    List<int> t = new List<int>(TargetBlocks);
                    t.Add(a);
                    TargetBlocks = t.ToArray();
                }

                // No open neighbours leaves IsMoving false, so the search repeats next frame.
                RandomDirection();
            }
          


    }

    private void RandomDirection()
    {
        if (TargetBlocks.Length != 0)
        {
            // Random.Range with ints excludes its maximum, giving an index from 0 to Length - 1.
            int rand = UnityEngine.Random.Range(0, TargetBlocks.Length);
            NextPos = Manager.Block[TargetBlocks[rand]].Pos;

            // Releases the old cell, while it still holds this enemy, and claims the new one
            // before walking, so the destination reads as taken for the whole step.
            if (Manager.Block[BlockNumber].Obj == gameObject)
            {
                Manager.Block[BlockNumber].IsTaken = 0; //Block empty
                Manager.Block[BlockNumber].Obj = null;  //no block in block
            }
            FoundDirection = true;
            // The offset is taken before BlockNumber is overwritten, since it needs the old cell.
            LastDirection = TargetBlocks[rand] - BlockNumber;
            BlockNumber = TargetBlocks[rand];



            // The cell is claimed with 2 and this object; the Obj reference is what later releases
            // compare against.
            Manager.Block[BlockNumber].IsTaken = 2;
            Manager.Block[BlockNumber].Obj = gameObject;

            // Cleared so that the next search, and the timed RandomDirection call, start from no
            // candidates.
            TargetBlocks = new int[0];

            //Movement
            if (NextPos.x == MyTransform.position.x)
            {
                // Vertical step when x already matches: animator 1 for rising y, 2 for falling y.
                if (NextPos.y > MyTransform.position.y)
                {
                    MovingAmount.y = (LevelManager.BlockSize * Speed) * 0.001f;
                    if (Animate)
                    {
                        animator.SetInteger("Movement", 1);
                    }
                }
                else
                {
                    MovingAmount.y = -((LevelManager.BlockSize * Speed) * 0.001f);
                    if (Animate)
                    {
                        animator.SetInteger("Movement", 2);
                    }
                }
                MovingAmount.x = 0;
            }
            else if (NextPos.y == MyTransform.position.y)
            {

                // Horizontal step when y matches: 4 for rising x, 3 for falling x.
                if (NextPos.x > MyTransform.position.x)
                {
                    MovingAmount.x = (LevelManager.BlockSize * Speed) * 0.001f;
                    if (Animate)
                    {
                        animator.SetInteger("Movement", 4);
                    }
                }


                else
                {
                    MovingAmount.x = -((LevelManager.BlockSize * Speed) * 0.001f);
                    if (Animate)
                    {
                        animator.SetInteger("Movement", 3);
                    }
                }
                MovingAmount.y = 0;

            }
            // Update takes over from here until a snap or the early-arrival check clears it.
            IsMoving = true;

        }

      

    }






    void OnTriggerEnter2D(Collider2D other)
    {
        // Every trigger entry by the Player-tagged object takes one life while the level is ready.
        if (other.gameObject.tag == "Player" && Manager.GameReady == true)
        {
            Damage.TakeLife();


        }
        // The enemy is disabled as it is killed, so a second blast object, or EliminateEnemies,
        // counts it no more before the deferred destroy.
        if (other.gameObject.CompareTag("Explosion") && Manager.GameReady == true && enabled)
        {
            enabled = false;
            UIManager.LevelScore += ScoreOnKill;
            Manager.EnemiesDead++;
            SoundManager.instance.EnemyDeathSound.Play();
            // Its cell is freed while it still holds this enemy.
            if (Manager.Block[BlockNumber].Obj == gameObject)
            {
                Manager.Block[BlockNumber].IsTaken = 0;
                Manager.Block[BlockNumber].Obj = null;
            }
            Destroy(this.gameObject);
            // The object is still readable here because Destroy is carried out only after the
            // current frame's updates; the effect copy lives for the prefab's start lifetime in
            // seconds.
            GameObject effect = Instantiate(DestroyEffect.gameObject, gameObject.transform.position, Quaternion.identity);
            Destroy(effect, DestroyEffect.startLifetime);
        }
    }
}
