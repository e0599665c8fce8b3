using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Placed by RemoteBombManager, which marks its cell IsTaken 4. It explodes through the shared
/// IsRemoteBombExplode flag.
/// </summary>
public class RemoteBomb : MonoBehaviour {

	[HideInInspector]
	public int Range;
	[HideInInspector]
	public int BlockNumber2;
	[HideInInspector]
	public float ExplosionTimer;

    [HideInInspector]
    public static float ExplosionReload = 3;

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
	/// <summary>
	/// Static, so setting it detonates every live RemoteBomb on its next Update.
	/// </summary>
	public static bool IsRemoteBombExplode = false;
	void Awake() {

		Manager =  FindObjectOfType (typeof(LevelManager)) as LevelManager;
		Player =  FindObjectOfType (typeof(Movement)) as Movement;
		Damage = FindObjectOfType (typeof(PlayerDamage)) as PlayerDamage;
		SoundManager.instance.BombSpawnSound.Play ();
	
		MyTransform = gameObject.transform;
	
		// ExplosionReload is static, so changing it affects every bomb spawned afterwards.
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

	/// <summary>
	/// The blast is a cross: the bomb cell plus up to Range cells each way, with cells indexed row
	/// by row. With BlocksPerRow 13, cell 40 and Range 2 it hits 27, 14, 53, 66, 39, 38, 41 and 42.
	/// </summary>
	public void RemoteBombExplode() {
		var CurrentPos = BlockNumber2 - Manager.BlocksPerRow;
		var exists1 = false;
        var exists2 = false;
        var exists3 = false;
        var exists4 = false;
        // Cells already in ExplosionBlocks are kept, and the bomb cell is added to them.
        List<int> List = new List<int>(ExplosionBlocks);
        List.Add(BlockNumber2);
        ExplosionBlocks = List.ToArray();
        // up
		exists1 = true;
		for (int i = 1; i <= Range; i++) {
			var Next = CurrentPos;
			if (exists1) {
				if (Manager.Block[Next].IsTaken == 1 || Manager.Block[Next].IsTaken == 2) {
                    exists1 = false;
				}

				if (Manager.Block[Next].IsTaken != 3) {
					List<int> List3 = new List<int>(ExplosionBlocks);
                    List3.Add(Next);
					ExplosionBlocks = List3.ToArray();
					CurrentPos = CurrentPos - Manager.BlocksPerRow;
				}
			}
		}

		// down

        CurrentPos = BlockNumber2 + Manager.BlocksPerRow;
        exists3 = true;
		for (int i = 0; i < Range; i++) {
			var Next = CurrentPos;
            if (exists3) {
				if (Manager.Block[Next].IsTaken == 1  || Manager.Block[Next].IsTaken == 2) {
                    exists3 = false;
				}
				if (Manager.Block[Next].IsTaken != 3) {
					List<int> List4 = new List<int> (ExplosionBlocks);
					List4.Add (Next);
					ExplosionBlocks = List4.ToArray ();
					CurrentPos = CurrentPos + Manager.BlocksPerRow;
				}
			}
		}
		// left
		CurrentPos = BlockNumber2 - 1;
        exists2 = true;
		for (int i = 1; i <= Range; i++) {
			var Next = CurrentPos;
			if (exists2) {
				if (Manager.Block[Next].IsTaken == 1 || Manager.Block[Next].IsTaken == 2) {
                    exists2 = false;
				}

				if (Manager.Block[Next].IsTaken != 3) {
					List<int> List5 = new List<int>(ExplosionBlocks);
                    List5.Add(Next);
					ExplosionBlocks = List5.ToArray();
					CurrentPos = CurrentPos - 1;
				}
			}
		}
		// right
		CurrentPos = BlockNumber2 + 1;
        exists4 = true;
		for (int i = 1; i <= Range; i++) {
			var Next = CurrentPos;

			if (exists4) {
				if (Manager.Block[Next].IsTaken == 1 || Manager.Block[Next].IsTaken == 2) {
                    exists4 = false;
				}

				if (Manager.Block[Next].IsTaken != 3) {
					List<int> List1 = new List<int>(ExplosionBlocks);
                    List1.Add(Next);
					ExplosionBlocks = List1.ToArray ();
					CurrentPos = CurrentPos + 1;
				}
			}
		}

        SoundManager.instance.BombExplodeSound.Play();
		// Box cells (1) are cleared and scored only once each, because IsTaken drops to 0 on the
		// first hit.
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
			// Each explosion sits at z 100, and an ExplodeEnemies object is spawned on the same
			// cell under it.
			GameObject BombInstance = (GameObject)Instantiate(Explosion.gameObject, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Quaternion.identity);
			BombInstance.SetActive(true);
			GameObject Enemyfreeze = (GameObject)Instantiate(ExplodeEnemies, new Vector3(Manager.Block[ExplosionBlocks[i]].Pos.x, Manager.Block[ExplosionBlocks[i]].Pos.y, 100), Quaternion.identity);
			Enemyfreeze.transform.parent = BombInstance.transform;
		}
		// Frees the cell that SpawnRemoteBomb marked 4.
		Manager.Block[BlockNumber2].IsTaken = 0;
		Manager.Block[BlockNumber2].Obj = null;
        RemoteBombManager.BombExists = false;
        // Explodes once: the flag is free for the next bomb, and this one only waits for its destroy.
        IsRemoteBombExplode = false;
        enabled = false;
        // The bomb is hidden at once but destroyed only 2 seconds later.
        GetComponent<Renderer>().enabled = false;
		Destroy (gameObject, 2);
	}
}
