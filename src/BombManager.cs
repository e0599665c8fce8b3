using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;

/// <summary>
/// Reads the bomb key and places player bombs on the player's current cell.
/// </summary>
public class BombManager : MonoBehaviour
{
	/// <summary>
	/// WaitForExplosion allows one bomb at a time through the shared BombExists flag. Reload spawns
	/// whenever BombingTimer has run out and the player's cell holds no bomb yet.
	/// </summary>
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
	/// <summary>
	/// This flag is shared with Bomb and EnemyBomb, which both set and clear it, so enemy bombs
	/// also gate player bombs in WaitForExplosion mode.
	/// </summary>
	public static bool BombExists = false;

	[HideInInspector]
	public Movement Player;
	[HideInInspector]
	public UIManager Uimanager;

	public GameObject BombPrefab;
	
	public bool isSpawanBomb;
	
	[HideInInspector]
	public Transform MyTransform;
	[HideInInspector]
	public LevelManager Manager;
	
	void Awake()
	{
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		Player = FindObjectOfType(typeof(Movement)) as Movement;
		Uimanager = FindObjectOfType(typeof(UIManager)) as UIManager;
		MyTransform = gameObject.transform;
	}
	
	void Update ()
	{
		if (BombingTimer > 0f) 
		{
			BombingTimer -= Time.deltaTime;
		}
		
		if (BombingTimer < 0f) 
		{
			// The timer is clamped to exactly 0 so the == 0f test below can pass.
			BombingTimer = 0f;
		}
		
		// GetKey is true while the key is held, so in Reload mode a held key drops a bomb every
		// BombingReload seconds on each cell the player reaches.
		if (!Player.Moving && !Manager.GamePaused && Manager.GameReady && Input.GetKey(BombKey))
		{
			if (BombingType == BombingTypes.WaitForExplosion)
			{
				if (!BombExists) 
				{
					BombExists = true;
					SpawnBomb();
				}
			}
			else if (BombingType == BombingTypes.Reload)
			{
				// A cell that already holds a bomb gets no second one.
				if (BombingTimer == 0f && Manager.Block[Player.PlayerBlock].IsTaken != 4)
				{
					BombingTimer = BombingReload;
					SpawnBomb();
				}
			}
		}
	}
	
	public void SpawnBomb()
	{
		// The drop button stays usable only with the multiple-bomb power or on a bonus level.
		if (Player.IsPlayerPutMultipleBombPower || Uimanager.GetComponent<LevelManager>().IsBonusLevel)
		{
			Uimanager.DropBombButton.GetComponent<Button>().enabled = true;
		}
		else
		{
			Uimanager.DropBombButton.GetComponent<Button> ().enabled = false;
		}
		
		// Spawning a bomb always restores normal time scale.
		Time.timeScale = 1;
		
		isSpawanBomb = true;
		StartCoroutine(IsSpawnBombFalse());
		// Movement and RemoteBombManager are read from this GameObject, not from the Player field.
		Movement m = gameObject.GetComponent<Movement>();
		gameObject.GetComponent<RemoteBombManager>().enabled = false;
		Player.GetComponent<Movement>().DropRemoteBombButton.GetComponent<Button>().enabled = false;
		
		GameObject bombObject = Instantiate(BombPrefab, Manager.Block[m.PlayerBlock].Pos, BombPrefab.transform.rotation);
		Bomb bomb = bombObject.GetComponent<Bomb>();
		bomb.BlockNumber = m.PlayerBlock;
		bomb.Range = BombRange;
		// Marking the cell 4 registers the bomb there; Bomb.Explode resets it to 0.
		Manager.Block[bomb.BlockNumber].IsTaken = 4;
		Manager.Block[bomb.BlockNumber].Obj = bombObject;
	}
	
	private IEnumerator IsSpawnBombFalse()
	{
		// isSpawanBomb stays true for 0.1 seconds of scaled time after each spawn.
		yield return new WaitForSeconds(0.1f);
		isSpawanBomb = false;
	}
}
