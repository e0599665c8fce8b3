/*
 * Runs a placed bomb's fuse, then works out a plus-shaped blast over the level's block grid and
 * applies it. Awake caches the level, player, damage and UI objects and sets the shared
 * BombManager.BombExists flag. The spawner sets BlockNumber and Range after Instantiate, which
 * runs Awake, so only Explode reads them. Explode re-enables the player's bomb buttons, gathers
 * the blast cells, clears boxes, hurts the player and spawns effects, then frees the bomb's cell
 * and clears BombExists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Bomb : MonoBehaviour
{
	
	[HideInInspector]
	public int Range;
	[HideInInspector]
	public int BlockNumber;
	[HideInInspector]
	public static float ExplosionReload = 3f;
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
	public UIManager Uimanager;
	[HideInInspector]
	public PlayerDamage Damage;
	[HideInInspector]
	public Transform MyTransform;

	void Awake()
	{
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		Player = FindObjectOfType(typeof(Movement)) as Movement;
		Damage = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;
		Uimanager = FindObjectOfType(typeof(UIManager)) as UIManager;
		
		SoundManager.instance.BombSpawnSound.Play();
		MyTransform = gameObject.transform;
		ExplosionTimer = ExplosionReload;
		BombManager.BombExists = true;
		}

	void Update () 
	{
		if (ExplosionTimer > 0f) 
		{
			ExplosionTimer -= Time.deltaTime;
		}

		// Explode fires once: the timer is pinned to 0 here, and 0 passes neither check on later
		// frames.
		if (ExplosionTimer < 0f) 
		{
			ExplosionTimer = 0f;
			Explode();
		}
	}
	
	private void Explode()
	{
		Player.gameObject.GetComponent<RemoteBombManager>().enabled = true;
		Player.GetComponent<Movement>().DropRemoteBombButton.GetComponent<Button>().enabled = true;
		Uimanager.DropBombButton.GetComponent<Button> ().enabled = true;
		Uimanager.BombDropButton.GetComponent<Image> ().sprite = Uimanager.BombDropButtonSprite [0];
		int armBlock;
		bool spreading = false;
		
		List<int> list = new List<int> (ExplosionBlocks);
		
		list.Add (BlockNumber);
		
		ExplosionBlocks = list.ToArray ();

		spreading = true;
		// Each of the four arms walks up to Range cells. A cell with IsTaken 1 or 2 is hit and
		// ends the arm. A cell with IsTaken 3 is not hit, and since armBlock then stays put, the
		// remaining steps re-test it and add nothing. Example with BlocksPerRow 15, BlockNumber 32
		// and Range 2: up gives 17 and 2, down 47 and 62, left 31 and 30, right 33 and 34.
		armBlock = BlockNumber - Manager.BlocksPerRow;
		for (int j = 1; j <= Range; j++) {
			if (spreading) {
								if (Manager.Block [armBlock].IsTaken == 1
										|| Manager.Block [armBlock].IsTaken == 2) {
										spreading = false;
								}
								if (Manager.Block [armBlock].IsTaken != 3) {
										List<int> blocks = new List<int> (ExplosionBlocks);
										blocks.Add (armBlock);
										ExplosionBlocks = blocks.ToArray ();
										armBlock -= Manager.BlocksPerRow;
								}
						}
			
		}
		
		spreading = true;
		// The down arm counts i from 0 up to Range, which gives the same Range steps as the other
		// arms.
		armBlock = BlockNumber + Manager.BlocksPerRow;
		for (int i = 0; i < Range; i++) {
			if (spreading) {
								if (Manager.Block [armBlock].IsTaken == 1
										|| Manager.Block [armBlock].IsTaken == 2) {
										spreading = false;
								}
								if (Manager.Block [armBlock].IsTaken != 3) {
										List<int> blocks = new List<int> (ExplosionBlocks);
										blocks.Add (armBlock);
										ExplosionBlocks = blocks.ToArray ();
										armBlock += Manager.BlocksPerRow;
								}
						}
			
		}
		
		spreading = true;
		armBlock = BlockNumber - 1;
		for (int j = 1; j <= Range; j++) {
			if (spreading) {
								if (Manager.Block [armBlock].IsTaken == 1
										|| Manager.Block [armBlock].IsTaken == 2) {
										spreading = false;
								}
								if (Manager.Block [armBlock].IsTaken != 3) {
										List<int> blocks = new List<int> (ExplosionBlocks);
										blocks.Add (armBlock);
										ExplosionBlocks = blocks.ToArray ();
										armBlock--;
								}
						}
			
		}
		
		spreading = true;
		armBlock = BlockNumber + 1;
		for (int j = 1; j <= Range; j++) {
			if (spreading) {
								if (Manager.Block [armBlock].IsTaken == 1
										|| Manager.Block [armBlock].IsTaken == 2) {
										spreading = false;
								}
								if (Manager.Block [armBlock].IsTaken != 3) {
										List<int> blocks = new List<int> (ExplosionBlocks);
										blocks.Add (armBlock);
										ExplosionBlocks = blocks.ToArray ();
										armBlock++;
								}
						}
			
		}

		SoundManager.instance.BombExplodeSound.Play();

		// For each blast cell, IsTaken 1 destroys the cell's object, empties the cell and adds
		// BoxScore. The player loses a life when standing there. An explosion spawns at z 100 with
		// an ExplodeEnemies child.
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
			
			GameObject explosion = Instantiate(Explosion.gameObject, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Explosion.transform.rotation);
			explosion.SetActive(true);
			
			GameObject explodeEnemies = Instantiate(ExplodeEnemies, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Quaternion.identity);
			explodeEnemies.transform.parent = explosion.transform;
		}
		
		// Frees the cell the spawner marked with IsTaken 4, which also lets BombManager's Reload
		// mode put a bomb there again.
		Manager.Block[BlockNumber].IsTaken = 0;
		Manager.Block[BlockNumber].Obj = null;
		BombManager.BombExists = false;
		// The renderer is hidden at once, while the object itself is destroyed 2 seconds later.
		GetComponent<Renderer> ().enabled = false;
		Destroy (gameObject, 2);
	}
}
