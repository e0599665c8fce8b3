/*
 * Runs the fuse and blast for bombs dropped by enemies, using the same plus-shaped spread over the
 * block grid as the player's bomb. Unlike that bomb, it leaves boxes and score alone and only
 * hurts the player and spawns explosion effects. It sets BombManager.BombExists on Awake, which
 * blocks player bombing in WaitForExplosion mode until Explode works the flag out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyBomb : MonoBehaviour {
	[HideInInspector]
	public int Range;
	[HideInInspector]
	public int BlockNumber;
	/// <summary>
	/// The fuse length is per instance, unlike the player bomb's static one, so each prefab can set
	/// its own.
	/// </summary>
	public float ExplosionReload = 3f;
	[HideInInspector]
	public float ExplosionTimer;
	
	public GameObject Explosion;
	public GameObject ExplodeEnemies;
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

	void Awake(){
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		Player = FindObjectOfType(typeof(Movement)) as Movement;
		Damage = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;

		SoundManager.instance.BombSpawnSound.Play();
		MyTransform = gameObject.transform;
		ExplosionTimer = ExplosionReload;
		BombManager.BombExists = true;
	}

	void Update () {
		if (ExplosionTimer > 0f) {
			ExplosionTimer -= Time.deltaTime;
		}

		// Pinned to 0 so Explode runs only once, since neither check passes on later frames.
		if (ExplosionTimer < 0f) {
			ExplosionTimer = 0f;
			Explode ();
		}
	}

	private void Explode(){
		int armBlock;
		bool spreading;

		List<int> list = new List<int>(ExplosionBlocks);
		
		list.Add(BlockNumber);
		
		ExplosionBlocks = list.ToArray();
		spreading = true;
		// Arms stop after a cell with IsTaken 1 or 2 and before a cell with IsTaken 3. With Range
		// 1 and BlocksPerRow 15, a bomb on cell 32 can reach 17, 47, 31 and 33.
		armBlock = BlockNumber - Manager.BlocksPerRow;
		for(int i = 1; i <= Range; i++){
			if(spreading){
				if(Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2){
					spreading = false;
				}
				if(Manager.Block[armBlock].IsTaken != 3){
					List<int> blocks = new List<int>(ExplosionBlocks);
					blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock -= Manager.BlocksPerRow;
				}
			}
			
		}
		
		spreading = true;
		armBlock = BlockNumber + Manager.BlocksPerRow;
		for(int i = 0; i < Range; i++){
			if(spreading){
				if(Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2){
					spreading = false;
				}
				if(Manager.Block[armBlock].IsTaken != 3){
					List<int> blocks = new List<int>(ExplosionBlocks);
					blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock += Manager.BlocksPerRow;
				}
			}
			
		}
		
		spreading = true;
		armBlock = BlockNumber - 1;
		for(int i = 1; i <= Range; i++){
			if(spreading){
				if(Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2){
					spreading = false;
				}
				if(Manager.Block[armBlock].IsTaken != 3){
					List<int> blocks = new List<int>(ExplosionBlocks);
					blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock--;
				}
			}
			
		}
		
		spreading = true;
		armBlock = BlockNumber + 1;
		for(int i = 1; i <= Range; i++){
			if(spreading){
				if(Manager.Block[armBlock].IsTaken == 1 || Manager.Block[armBlock].IsTaken == 2){
					spreading = false;
				}
				if(Manager.Block[armBlock].IsTaken != 3){
					List<int> blocks = new List<int>(ExplosionBlocks);
					blocks.Add(armBlock);
					ExplosionBlocks = blocks.ToArray();
					armBlock++;
				}
			}
			
		}
		
		SoundManager.instance.BombExplodeSound.Play();

		// A blast cell costs the player a life if it is the player's cell, and every blast cell
		// gets an explosion at z 100. Boxes are not destroyed here.
		for (int i = 0; i < ExplosionBlocks.Length; i++) {
						if (ExplosionBlocks [i] == Player.PlayerBlock) {
								Damage.TakeLife ();
						}
			
						GameObject explosion = Instantiate (Explosion.gameObject, new Vector3 (Manager.Block [ExplosionBlocks [i]].Pos.x, Manager.Block [ExplosionBlocks [i]].Pos.y, 100), Quaternion.identity);
						explosion.SetActive (true);
				}

		Manager.Block [BlockNumber].IsTaken = 0;
		Manager.Block [BlockNumber].Obj = null;
		// The shared flag is cleared unless a player bomb still ticks on its cell.
		BombManager.BombExists = false;
		// This scan runs after the bomb's own cell is zeroed, so only other cells with IsTaken 4
		// whose object carries a Bomb component set the flag back to true.
		foreach (LevelManager.BlockVars block in Manager.Block)
			if (block.IsTaken == 4 && block.Obj && block.Obj.GetComponent<Bomb>()) BombManager.BombExists = true;
		GetComponent<Renderer> ().enabled = false;
		Destroy (gameObject, 2);
	}
}
