/*
 * Moves an enemy across the LevelManager's grid of cells one neighbouring cell at a time and
 * handles its contacts. Update either calls SearchForDestination, which gathers open neighbour
 * cells and passes them to RandomDirection to claim one in Manager.Block and set a per-frame step,
 * or applies that step until NextPos is reached and IsMoving clears. On frames where it lines up
 * exactly with the player on x or y, it is also pulled toward the player. Trigger contacts cost
 * the player a life, score a kill from an explosion, or change animation state.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFollowPlayer : MonoBehaviour
{
    GameObject player;

    [HideInInspector]
    private int Speed = 20;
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

    public ParticleSystem DestroyEffect;

    public int ScoreOnKill3 = 10;

    private void Awake()
    {
        Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        Damage = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;
        MyTransform = gameObject.transform;
        player = GameObject.FindGameObjectWithTag("Player");

        // Animate needs an Animator on this object, since later SetInteger calls check only this
        // flag.
        if (Animate)
        {
            animator = gameObject.GetComponent<Animator>();
            animator.SetInteger("Movement", 0);
        }
    }

    private void Update()



    {
        // A paused or not-ready level freezes both searching and stepping.
        if (!IsMoving && !Manager.GamePaused && Manager.GameReady)
        {
            SearchForDestination();
        }
        else if (!Manager.GamePaused && Manager.GameReady)
        {
            // Already standing on NextPos ends the walk without taking another step.
            if (MyTransform.position.x == NextPos.x && MyTransform.position.y == NextPos.y)
            {
                IsMoving = false;
                return;
            }


            MyTransform.position = new Vector3(
                (MyTransform.position.x + MovingAmount.x),
                (MyTransform.position.y + MovingAmount.y),
                MyTransform.position.z);


            // Exact alignment with the player on x, or on y below, adds a pull of up to 3 *
            // Time.deltaTime units straight toward the player on top of the grid step.
            if(MyTransform.position.x == player.transform.position.x)
            {
                    transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z), 3f * Time.deltaTime);
            }
            if (MyTransform.position.y == player.transform.position.y)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z), 3f * Time.deltaTime);
            }
            // Arrival looks one step ahead, because the position already includes this frame's
            // step. With a step of 0.02 toward x 5.0: at 4.97, 4.99 < 5.0, so it walks on; at
            // 4.99, 5.01 ≥ 5.0, so x snaps to 5.0 and IsMoving clears.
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

        // A non-smart enemy that has already moved first tries the cell straight ahead; if that
        // cell is not marked 1, 3 or 4, it becomes the only candidate. Cells marked 0 or 2, the
        // values RandomDirection writes, stay open.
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
                // Blocked ahead, it gathers the four neighbours of a row-major grid: ±BlocksPerRow
                // for adjacent rows and ±1 beside. With BlocksPerRow 15 and BlockNumber 32, these
                // are 17, 47, 31 and 33. Indices are not range-checked, so BlockNumber must keep
                // all four inside Manager.Block.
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
            // The first search, and every search with SmartMovement, gathers the four neighbours
            // without favouring the last heading.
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

            // With no open neighbour, RandomDirection does nothing and Update searches again next
            // frame.
            RandomDirection();
        }



    }

    private void RandomDirection()
    {
        // An empty TargetBlocks leaves all state unchanged.
        if (TargetBlocks.Length != 0)
        {
            // The integer overload of Range excludes its upper bound, so rand always indexes
            // TargetBlocks.
            int rand = UnityEngine.Random.Range(0, TargetBlocks.Length);
            NextPos = Manager.Block[TargetBlocks[rand]].Pos;

            // The old cell is released, while it still holds this enemy, and the new one claimed
            // before the move starts, so the destination reads as taken during the whole walk.
            if (Manager.Block[BlockNumber].Obj == gameObject)
            {
                Manager.Block[BlockNumber].IsTaken = 0; //Block empty
                Manager.Block[BlockNumber].Obj = null;  //no block in block
            }
            FoundDirection = true;
            LastDirection = TargetBlocks[rand] - BlockNumber;
            BlockNumber = TargetBlocks[rand];



            // The value 2 marks a cell held by an enemy; Obj lets later releases confirm that the
            // cell is still this object's.
            Manager.Block[BlockNumber].IsTaken = 2;
            Manager.Block[BlockNumber].Obj = gameObject;

            TargetBlocks = new int[0];

            //Movement
            if (NextPos.x == MyTransform.position.x)
            {
                // Same x means a vertical step: animator state 1 for rising y, 2 for falling y.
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

                // Same y means a horizontal step: state 4 for rising x, 3 for falling x.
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
            IsMoving = true;

        }



    }






    void OnTriggerEnter2D(Collider2D other)
    {
        // Each trigger entry by the Player-tagged object costs one life.
        if (other.gameObject.tag == "Player" && Manager.GameReady == true)
        {
            Damage.TakeLife();


        }
        // The enemy is disabled as it is killed, so a second blast object entering before the
        // deferred destroy, or EliminateEnemies, counts it no more.
        if (other.gameObject.CompareTag("Explosion") && Manager.GameReady == true && enabled)
        {
            enabled = false;
            UIManager.LevelScore += ScoreOnKill3;
            Manager.EnemiesDead++;
            SoundManager.instance.EnemyDeathSound.Play();
            // Its cell is freed while it still holds this enemy.
            if (Manager.Block[BlockNumber].Obj == gameObject)
            {
                Manager.Block[BlockNumber].IsTaken = 0;
                Manager.Block[BlockNumber].Obj = null;
            }
            Destroy(this.gameObject);
            // Destroy takes effect at the end of the frame, so the transform can still place the
            // effect.
            GameObject effect = Instantiate(DestroyEffect.gameObject, gameObject.transform.position, Quaternion.identity);
            Destroy(effect, DestroyEffect.startLifetime);

        }
        if (other.gameObject.tag == "Box" && Manager.GameReady == true)
        {
            // A Box makes this collider solid; OnCollisionEnter2D makes it a trigger again when it
            // hits an EnemyFollowPlayer-tagged object.
            GetComponent<BoxCollider2D>().isTrigger = false;
        }

        // Direction tags only set animation. Left and Right give 4 and 3, the rightward and
        // leftward step values; Up and Down give 2 and 1, the downward and upward ones.
        if (other.gameObject.tag == "Left")
        {
            if (Animate)
            {
                animator.SetInteger("Movement", 4);
            }
        }

        if (other.gameObject.tag == "Right")
        {
            if (Animate)
            {
                animator.SetInteger("Movement", 3);
            }
        }

        if (other.gameObject.tag == "Up")
        {
            if (Animate)
            {
                animator.SetInteger("Movement", 2);
            }
        }

        if (other.gameObject.tag == "Down")
        {
            if (Animate)
            {
                animator.SetInteger("Movement", 1);
            }
        }


    }



    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "EnemyFollowPlayer" && Manager.GameReady == true)
        {
            gameObject.GetComponent<Collider2D>().isTrigger = true;

        }


    }
}
