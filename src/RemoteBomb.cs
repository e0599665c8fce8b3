/*
 * A placed remote bomb that waits on a shared static flag and, once the flag is raised, explodes
 * across grid blocks in four directions. Awake finds the level, player and damage components,
 * plays the spawn sound and sets RemoteBombManager.BombExists. Update counts ExplosionTimer down
 * to zero, but only IsRemoteBombExplode triggers RemoteBombExplode. That method gathers the bomb's
 * block plus up to Range blocks up, down, left and right, clears boxes, damages a player standing
 * in the blast and spawns effects. It then clears both static flags and hides the bomb until it is
 * destroyed two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class RemoteBomb : MonoBehaviour {

	/// <summary>
	/// Reach of the blast in blocks per direction; RemoteBombManager copies it from BombRange.
	/// </summary>
	[HideInInspector]
	public int Range;
	/// <summary>
	/// Grid index of the block under the bomb, set by RemoteBombManager from the player's block.
	/// </summary>
	[HideInInspector]
	public int BlockNumber2;
	[HideInInspector]
	public float ExplosionTimer;

    /// <summary>
    /// Shared by every bomb: the starting value of ExplosionTimer, in seconds.
    /// </summary>
    [HideInInspector]
    public static float ExplosionReload = 3;

	public GameObject Explosion;
	public GameObject ExplodeEnemies;
	/// <summary>
	/// Grid indices the blast covers; RemoteBombExplode appends to whatever the array already
	/// holds.
	/// </summary>
	[HideInInspector]
	public int[] ExplosionBlocks;

	[HideInInspector]
	public LevelManager Manager;
	[HideInInspector]
	public Movement Player;
	[HideInInspector]
	public PlayerDamage Damage;

	[HideInInspector]
	public Transform MyTransform;
	/// <summary>
	/// Shared by all remote bombs: RemoteBombManager raises it to detonate, and UIManager.Awake
	/// lowers it when a level loads.
	/// </summary>
	public static bool IsRemoteBombExplode = false;
	void Awake() {

		Manager =  FindObjectOfType (typeof(LevelManager)) as LevelManager;
		Player =  FindObjectOfType (typeof(Movement)) as Movement;
		Damage = FindObjectOfType (typeof(PlayerDamage)) as PlayerDamage;
		SoundManager.instance.BombSpawnSound.Play ();
	
		MyTransform = gameObject.transform;
	
		ExplosionTimer = ExplosionReload;
        RemoteBombManager.BombExists = true;
	}


	void Update () {
		if (ExplosionTimer > 0) {
            ExplosionTimer -= Time.deltaTime;
		}
		if (ExplosionTimer < 0) {
            ExplosionTimer = 0;
		}
		if (IsRemoteBombExplode) {
			RemoteBombExplode();
		}
	}

	public void RemoteBombExplode() {
		// The grid is stored row by row with BlocksPerRow blocks in each row, so subtracting it
		// moves one row; e.g. with 15 per row, a bomb on block 40 starts this arm at 25.
		var armBlock = BlockNumber2 - Manager.BlocksPerRow;
		var spreadingUp = false;
        var spreadingLeft = false;
        var spreadingDown = false;
        var spreadingRight = false;
        List<int> list = new List<int>(ExplosionBlocks);
        list.Add(BlockNumber2);
        ExplosionBlocks = list.ToArray();
        // up
		spreadingUp = true;
		// An arm includes a block with IsTaken 1 or 2 and then stops. A block with IsTaken 3 is
		// never added, and because armBlock does not advance, later iterations recheck the same
		// block, so the arm ends there.
		for (int i = 1; i <= Range; i++) {
			if (spreadingUp) {
				if (Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2) {
                    spreadingUp = false;
				}

				if (Manager.Block[armBlock].IsTaken != 3) {
					List<int> blocks = new List<int>(ExplosionBlocks);
                    blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock = armBlock - Manager.BlocksPerRow;
				}
			}
		}

		// down

        armBlock = BlockNumber2 + Manager.BlocksPerRow;
        spreadingDown = true;
		// Counts from 0 instead of 1 but still runs Range times, like the other arms.
		for (int i = 0; i < Range; i++) {
            if (spreadingDown) {
				if (Manager.Block[armBlock].IsTaken == 1  || Manager.Block[armBlock].IsTaken == 2) {
                    spreadingDown = false;
				}
				if (Manager.Block[armBlock].IsTaken != 3) {
					List<int> blocks = new List<int> (ExplosionBlocks);
					blocks.Add (armBlock);
					ExplosionBlocks = blocks.ToArray ();
					armBlock = armBlock + Manager.BlocksPerRow;
				}
			}
		}
		// left
		armBlock = BlockNumber2 - 1;
        spreadingLeft = true;
		for (int i = 1; i <= Range; i++) {
			if (spreadingLeft) {
				if (Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2) {
                    spreadingLeft = false;
				}

				if (Manager.Block[armBlock].IsTaken != 3) {
					List<int> blocks = new List<int>(ExplosionBlocks);
                    blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock = armBlock - 1;
				}
			}
		}
		// right
		armBlock = BlockNumber2 + 1;
        spreadingRight = true;
		for (int i = 1; i <= Range; i++) {
			if (spreadingRight) {
				if (Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2) {
                    spreadingRight = false;
				}

				if (Manager.Block[armBlock].IsTaken != 3) {
					List<int> blocks = new List<int>(ExplosionBlocks);
                    blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray ();
					armBlock = armBlock + 1;
				}
			}
		}

        SoundManager.instance.BombExplodeSound.Play();
		// A box (IsTaken 1) is removed and scores BoxScore, and the player's block costs a life.
		// Every listed block, the bomb's own included, gets an explosion.
		for (int i = 0; i < ExplosionBlocks.Length; i++)
		{
			if (Manager.Block[ExplosionBlocks[i]].IsTaken == 1)
			{
				Destroy(Manager.Block[ExplosionBlocks[i]].Obj);
				Manager.Block[ExplosionBlocks[i]].Obj = null;
				Manager.Block[ExplosionBlocks[i]].IsTaken = 0;
				UIManager.LevelScore += Manager.BoxScore;
			}
			if (ExplosionBlocks[i] == Player.PlayerBlock)
			{
				Damage.TakeLife();
			}
			GameObject explosion = Instantiate(Explosion.gameObject, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Quaternion.identity);
			explosion.SetActive(true);
			GameObject explodeEnemies = Instantiate(ExplodeEnemies, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Quaternion.identity);
			// Parenting the enemy-hitting object to the explosion means destroying the explosion
			// also removes it.
			explodeEnemies.transform.parent = explosion.transform;
		}
		// Frees the bomb's own block, which RemoteBombManager marked with IsTaken 4.
		Manager.Block[BlockNumber2].IsTaken = 0;
		Manager.Block[BlockNumber2].Obj = null;
        RemoteBombManager.BombExists = false;
        // Explodes once: the flag is free for the next bomb, and this one only waits for its destroy.
        IsRemoteBombExplode = false;
        // With the component disabled, Update stops running, so the blast cannot repeat before the
        // delayed Destroy.
        enabled = false;
        GetComponent<Renderer>().enabled = false;
		Destroy (gameObject, 2);
	}
}
