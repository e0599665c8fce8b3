/*
 * Places one remote bomb at a time on the player's block, or detonates the bomb already placed.
 * SpawnRemoteBomb reads the static BombExists, which RemoteBomb sets in Awake and clears after
 * exploding. While it is true, the call only raises RemoteBomb.IsRemoteBombExplode.
 */
using UnityEngine;

public class RemoteBombManager : MonoBehaviour {

	[HideInInspector]
	public Movement	 Player;

	public int BombRange = 1;
	
	public GameObject BombPrefab;
	
	[HideInInspector]
	public Transform MyTransform;

	[HideInInspector]
	public LevelManager	Manager;

    public static bool BombExists = false;
	void Awake()
	{
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		Player = FindObjectOfType(typeof(Movement)) as Movement;
		MyTransform = gameObject.transform;
	}

	void Start()
	{
	}

	public void SpawnRemoteBomb()
	{
		// While a remote bomb is placed, the same button detonates it.
		if (BombExists)
		{
			RemoteBomb.IsRemoteBombExplode = true;
			return;
		}
		// The block index comes from the Movement on this same object, not from the Player field.
		Movement Controller = gameObject.GetComponent<Movement>();
		Vector2 pos = new Vector2(transform.position.x, transform.position.y);
		GameObject bombObject = Instantiate(BombPrefab, pos, BombPrefab.transform.rotation);
		RemoteBomb bomb = bombObject.GetComponent<RemoteBomb>();
		bomb.BlockNumber2 = Controller.PlayerBlock;
		bomb.Range = BombRange;
        // IsTaken 4 marks a bomb's block; UIManager.DropBomb will not spawn a Reload-type bomb
        // there.
        Manager.Block[bomb.BlockNumber2].IsTaken = 4;
		Manager.Block[bomb.BlockNumber2].Obj = bombObject;
	}


}
