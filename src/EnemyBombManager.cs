/*
 * Drops a bomb under this enemy on a fixed timer and marks the enemy's block as holding it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Remoting.Messaging;

public class EnemyBombManager : MonoBehaviour
{
	public enum BombingTypes
	{
		WaitForExplosion = 0,
		Reload = 1,
	}
	
	public BombingTypes BombingType;
	
	[HideInInspector]
	public float BombingTimer;

	public float BombingReload = 1f;
	public KeyCode BombKey = KeyCode.Space;
	public int BombRange = 1;
	public static bool BombExists = false;
	
	[HideInInspector]
	public EnemyMovement EnemyPlayer;
	
	public GameObject BombPrefab;
	
	[HideInInspector]
	public Transform MyTransform;
	[HideInInspector]
	public LevelManager Manager;
	
	void Awake()
	{
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		EnemyPlayer = FindObjectOfType(typeof(EnemyMovement)) as EnemyMovement;
	
		MyTransform = gameObject.transform;
		// SpawnBomb first runs 5 seconds after Awake and then every 5 seconds. The repeat keeps
		// going while the game is paused, and each call made then does nothing.
		InvokeRepeating("SpawnBomb", 5, 5);
	}

	public void SpawnBomb()
	{
		if (!Manager.GamePaused && Manager.GameReady)
		{
			EnemyMovement m = gameObject.GetComponent<EnemyMovement>();
			
			// The bomb is placed at the enemy's transform position rather than the block's stored
			// Pos, but it is registered on the enemy's BlockNumber, which also becomes its blast
			// origin.
			GameObject bombObject = Instantiate(BombPrefab, transform.position, BombPrefab.transform.rotation);
			EnemyBomb bomb = bombObject.GetComponent<EnemyBomb>();
			bomb.BlockNumber = m.BlockNumber;
			bomb.Range = BombRange;
			Manager.Block[bomb.BlockNumber].IsTaken = 4;
			Manager.Block[bomb.BlockNumber].Obj = bombObject;		
		}
	}
}
