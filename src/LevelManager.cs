/*
 * Sets up each stage on a grid of square cells. Awake reads the difficulty values from
 * PlayerPrefs, seeding defaults on the first run. It then lays out the BlockVars array with its
 * solid border and pillar obstacles and places the player. Start picks the enemy prefab tier,
 * raises and saves difficulty at checkpoint levels, and applies bonus-level settings. FixedUpdate
 * fills the grid over successive physics ticks: first boxes, with the key, door and power-ups
 * hidden under them, then enemies and coins. All placement shares the Block array, whose IsTaken
 * codes keep spawns apart.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {
	public GameObject Box;
	public GameObject Coin;
	public GameObject Obstacle;
	public GameObject Player;

    /// <summary>
    /// Target box count for the stage. Awake loads it from PlayerPrefs and Start adds 5 at each
    /// checkpoint level; FixedUpdate waits for CreatedBoxs to reach it before starting enemies and
    /// coins.
    /// </summary>
    [HideInInspector]
	public int NumberOfBoxes;

    /// <summary>
    /// Boxes placed so far. Awake resets it to 0 and only CreateBoxs raises it, stopping at
    /// NumberOfBoxes.
    /// </summary>
    [HideInInspector]
    public int CreatedBoxs;

    /// <summary>
    /// Awake and Start set Amount and Obj only on Enemy[0], so the array needs at least one entry.
    /// </summary>
    public EnemiesVars[] Enemy;
    /// <summary>
    /// FixedUpdate walks only the first OtherEnemyLength entries, a count loaded from PlayerPrefs,
    /// so this array must be at least that long.
    /// </summary>
    public EnemiesOtherVars[] OtherEnemy;
    /// <summary>
    /// FixedUpdate resets only DoorEnemy[0].Created, so only that entry spawns a fresh batch each
    /// time the door is bombed again.
    /// </summary>
    public DoorEnemiesVars[] DoorEnemy;
    public CoinsRandomVars[] RandomCoins;
    /// <summary>
    /// Counts every enemy spawned by the three Create methods, door enemies included.
    /// </summary>
    [HideInInspector]
	public int EnemiesAmount;
    [HideInInspector]
    public int EnemiesDead;

    /// <summary>
    /// Cell columns, loaded from "BlockRowCount" in Awake and widened by 4 at checkpoint levels.
    /// </summary>
    [HideInInspector]
    public int BlocksPerRow;

    public int Rows;
    public int Blocksize;

    /// <summary>
    /// Static copy of Blocksize set in Awake; every grid position and prefab scale here is
    /// multiplied by it.
    /// </summary>
    public static int BlockSize;

    /// <summary>
    /// Used only while Awake lays out the grid. NextObstacleRow and NextObstacle track the next
    /// pillar, FirstBlock and LastBlock track the left and right border cells of the current row,
    /// and StartingBlock is the player's spawn cell.
    /// </summary>
    [HideInInspector]
    public int NextObstacleRow;
    [HideInInspector]
    public int NextObstacle;
    [HideInInspector]
    public int FirstBlock;
    [HideInInspector]
    public int LastBlock;
    [HideInInspector]
    public int StartingBlock;

    /// <summary>
    /// Stays false until a FixedUpdate tick ends with all boxes placed and no enemy spawn attempted
    /// during it; nothing here sets it back to false.
    /// </summary>
    public bool GameReady;
    public bool GamePaused = false;
    [HideInInspector]
    public bool IsBonusLevel;

    /// <summary>
    /// Row-major cell list: index i is row i / BlocksPerRow and column i % BlocksPerRow. Row 0 is
    /// at the top, and x decreases as the column grows.
    /// </summary>
    [HideInInspector]
    public BlockVars[] Block;

	/// <summary>
	/// Awake and Start index Bonus[0] to Bonus[5] directly, so it needs at least six entries;
	/// CreateBoxs hands them out in array order.
	/// </summary>
	public BonusVars[] Bonus;

	public bool KillAllEnemies;
	/// <summary>
	/// Checked by CreateBoxs: a cell already holding both a key and a door only gets a box when
	/// both flags are false.
	/// </summary>
	public bool DoorHidden= true;
	public bool KeyHidden = true;
	/// <summary>
	/// When set, CreateBoxs hides one door under a box. FindKey does the same for the key, and the
	/// key is placed first.
	/// </summary>
	public bool FindDoor;
	public bool FindKey;

    public GameObject Key;
    [HideInInspector]
    public bool KeyCreated;

    /// <summary>
    /// Only the default. Awake replaces it with the saved "BonusLevel" value, which Start compares
    /// to the selected level.
    /// </summary>
    [HideInInspector]
    public int BonusLevel = 5;

    [HideInInspector]
    public bool DoorCreated;
    public GameObject Door;
	public string NextLevel;

	[HideInInspector]
	public Movement playermovement;
	[HideInInspector]
	public TimeCounter timercounter;

    [HideInInspector]
	public CameraMovement MainCamera;
    public int BoxScore = 1;

    /// <summary>
    /// Enemy prefab set: Start copies one of the four tier prefabs into Obj according to the
    /// selected level.
    /// </summary>
    [System.Serializable]
	public class EnemiesVars
	{
        [HideInInspector]
        public GameObject Obj;
        public GameObject EnemyOneObj;
        public GameObject EnemyTwoObj;
        public GameObject EnemyThreeObj;
        public GameObject EnemyFourObj;
        [HideInInspector]
        public int Created;
        [HideInInspector]
        public int Amount =1;
    }
    [System.Serializable]
    public class EnemiesOtherVars
    {
        public GameObject OtherEnemyObj;
        [HideInInspector]
        public int Created;
        public int Amount=1;
    }
    [System.Serializable]
    public class DoorEnemiesVars
    {
        [HideInInspector]
        public Vector3 DoorEnemyPos;
        public GameObject DoorEnemyObj;
        public int Amount;
        [HideInInspector]
        public int Created;
    }
    [System.Serializable]
    public class CoinsRandomVars
    {
        public GameObject CoinRandomObj;
        [HideInInspector]
        public int Amount;
        [HideInInspector]
        public int Created;
    }
    /// <summary>
    /// State of one grid cell. Obj holds whatever occupies it (obstacle, box, enemy or coin), while
    /// the key, door, power-up and bonus-level coin under a box live in their own fields.
    /// </summary>
    [System.Serializable]
	public class BlockVars
	{
		public Vector3 Pos;
		/// <summary>
		/// 0 free, 1 box, 2 enemy or random coin, 3 fixed obstacle. Spawns go only on 0, and
		/// enemies also avoid cells next to a 2.
		/// </summary>
		public int IsTaken;
		public GameObject Obj;
        public GameObject CoinObj;

		public bool HasKey;
		public bool HasDoor;
		public GameObject KeyObj;
		public GameObject DoorObj;

        public bool HasBonus;
		public GameObject BonusObj;
		public int ScoreBonus;
		public int RangeBonus;
		public float ReloadBonus;
		public int SpeedBonus;
        public string BonusObjName;
        public int LifeBonus;
	}
	/// <summary>
	/// Power-up template: its stat values are copied into the BlockVars of the cell it is hidden
	/// in, and Amount caps how many CreateBoxs places.
	/// </summary>
	[System.Serializable]
	public class BonusVars
	{
		public GameObject Obj;
		public int Score;
		public int Range;
		public float Reload;
		public int Speed;
		public int Life;
		[HideInInspector]
		public int Amount;
		[HideInInspector]
		public int Created;
    }
	/// <summary>
	/// Runs before Start, so it compares TempLevel with the selected level before Start advances
	/// the saved value.
	/// </summary>
	void Awake(){

		playermovement = FindObjectOfType (typeof(Movement)) as Movement;
		timercounter = FindObjectOfType (typeof(TimeCounter)) as TimeCounter;
		MainCamera = FindObjectOfType (typeof(CameraMovement)) as CameraMovement;
		
		// FixedUpdate sets it once every box, enemy and coin of the stage is placed.
		GameReady = false;

		BlockSize = Blocksize;


		// GetInt returns 0 for a missing key, so this branch seeds the defaults on the first run.
		// TempLevel 6 makes level 6 the first checkpoint.
		if (PlayerPrefs.GetInt ("TempLevel") == 0) 
		{
			// default values
			PlayerPrefs.SetInt("BlockRowCount" , 15);
			PlayerPrefs.SetFloat ("LevelTime", 90);
			PlayerPrefs.SetInt("TempLevel",6);
			PlayerPrefs.SetInt("BonusLevel",BonusLevel);
			PlayerPrefs.SetInt("EnemyAmount" , 1);
			PlayerPrefs.SetInt("SpeedBonus" , 1);
			PlayerPrefs.SetInt("RangeBonus" , 1);
			PlayerPrefs.SetInt("LivesBonus" , 1);
			PlayerPrefs.SetInt("RemoteBombBonus" , 1);
			PlayerPrefs.SetInt("TimeCollectBonus" , 1);
			PlayerPrefs.SetInt("PutMultipleBombPower",1);
			PlayerPrefs.SetInt("NumberOfBoxes" , 15);
			PlayerPrefs.SetInt("CoinsAmount" , 12);
			PlayerPrefs.SetInt("OtherEnemysLength" , 0);

			PlayerPrefs.SetFloat("CameraMinX",MainCamera.MinX);
			PlayerPrefs.SetFloat("CameraMaxX",MainCamera.MaxX);
		}


		// From here every difficulty value comes from PlayerPrefs, so values saved at an earlier
		// checkpoint carry into later stages.
		BlocksPerRow = PlayerPrefs.GetInt ("BlockRowCount");
		MainCamera.MinX = PlayerPrefs.GetFloat ("CameraMinX");
		MainCamera.MaxX = PlayerPrefs.GetFloat ("CameraMaxX");
		Enemy [0].Amount = PlayerPrefs.GetInt ("EnemyAmount");
		Bonus [0].Amount = PlayerPrefs.GetInt ("SpeedBonus");
		Bonus [1].Amount = PlayerPrefs.GetInt ("RangeBonus");
		Bonus [2].Amount = PlayerPrefs.GetInt ("LivesBonus");
		Bonus [3].Amount = PlayerPrefs.GetInt ("RemoteBombBonus");
		Bonus [4].Amount = PlayerPrefs.GetInt ("TimeCollectBonus");
		Bonus [5].Amount = PlayerPrefs.GetInt ("PutMultipleBombPower");
		OtherEnemyLength = PlayerPrefs.GetInt ("OtherEnemysLength");
		timercounter.time = PlayerPrefs.GetFloat ("LevelTime");
		NumberOfBoxes = PlayerPrefs.GetInt ("NumberOfBoxes");
		RandomCoins[0].Amount = PlayerPrefs.GetInt ("CoinsAmount");
		BonusLevel = PlayerPrefs.GetInt ("BonusLevel");
		tempLevel = PlayerPrefs.GetInt ("TempLevel");


		// At a checkpoint the grid gets 4 more columns and the camera 2 more units of travel on
		// each side; for example, 15 columns become 19 at level 6 and 23 at level 11. At 26, 51
		// and 76 it resets to 20 columns and -2..2.
		if (GameController.instance.GetSelectedLevel() == tempLevel) 
		{
			BlocksPerRow += 4;

			MainCamera.MinX -= 2;
			MainCamera.MaxX += 2;
			if (PlayerPrefs.GetInt ("TempLevel") == 26 || PlayerPrefs.GetInt ("TempLevel") == 51 || PlayerPrefs.GetInt ("TempLevel") == 76) {
				BlocksPerRow = 20;

				MainCamera.MinX = -2;
				MainCamera.MaxX = 2;
			}

			// Saved here because Start saves only the other checkpoint values.
			PlayerPrefs.SetInt ("BlockRowCount" , BlocksPerRow);
			PlayerPrefs.SetFloat ("CameraMinX",MainCamera.MinX);
			PlayerPrefs.SetFloat ("CameraMaxX",MainCamera.MaxX);

		}

		// With no Player assigned, the object tagged "Player" is used; if several match, the last
		// one in the returned array wins.
		if(!Player)
		{
			GameObject[] players;
			players = GameObject.FindGameObjectsWithTag ("Player");
			if(players.Length !=0)
			{
				foreach (var item in players) 
				{
					Player = item;
				}
			}else
			{
				Debug.LogError("Constructor Bomber: Couldn't find player's game object.");
				this.enabled= false;
			}
		}

		int blocks = (BlocksPerRow*Rows);

		Block = new BlockVars[blocks];

		// BlockSize and BlocksPerRow are ints, so both halves divide as integers before the float
		// conversion. With BlockSize 1 and 15 columns, 15/2 = 7 and 1/2 = 0, so the row runs from
		// x = 7 to x = -7.
		float startLeft = (BlockSize*BlocksPerRow)/2-(BlockSize/2);
		float startTop = (BlockSize*Rows)/2-(BlockSize/2);

		// n counts cells in the current row from 1. On reaching BlocksPerRow, the next cell starts
		// a new row one BlockSize lower, back at startLeft.
		int n=1;
		for(int i=0;i<Block.Length;i++)
		{
			Block[i] = new BlockVars();
			Block[i].Pos = new Vector3(startLeft, startTop,0);
			if(n == BlocksPerRow)
			{

				startTop -= BlockSize;
				startLeft = (BlockSize*BlocksPerRow)/2-(BlockSize/2);
				n=1;
			}else
			{
				startLeft -= BlockSize;
				n++;
			}

		}

		// The first pillar is at row 2, column 2. The spawn is row 1, second-to-last column, so
		// its upper and right neighbours are walls and only its left and lower cells need keeping
		// free.
		NextObstacleRow = 2;
		NextObstacle = (BlocksPerRow*NextObstacleRow)+2;
		FirstBlock = (BlocksPerRow)+0;
		LastBlock = (BlocksPerRow*2)-1;
		StartingBlock = (BlocksPerRow*2)-2;
		
		// Branch order matters: top and bottom rows are checked first, then each row's border
		// cells, then pillars. A cell matching none keeps IsTaken 0 and stays open for boxes,
		// enemies and coins.
		for(int i=0; i<Block.Length;i++)
		{
			if(i >= 0 && i < BlocksPerRow) // first row
			{
				Block[i].Obj = Instantiate(Obstacle,Block[i].Pos,Quaternion.identity);
				Block[i].Obj.transform.localScale = new Vector3(Obstacle.transform.localScale.x*BlockSize,
				                                                Obstacle.transform.localScale.y*BlockSize,
				                                                Obstacle.transform.localScale.z);
				Block[i].IsTaken = 3;
				continue;
			}else if(i>=(BlocksPerRow*(Rows-1))) // last row
			{
				Block[i].Obj = Instantiate(Obstacle,Block[i].Pos,Quaternion.identity);
				Block[i].Obj.transform.localScale = new Vector3(Obstacle.transform.localScale.x*BlockSize,
				                                                Obstacle.transform.localScale.y*BlockSize,
				                                                Obstacle.transform.localScale.z);
				Block[i].IsTaken = 3;
				continue;
			}else if(i == FirstBlock) // first block of the row
			{
				if(i<(BlocksPerRow*(Rows-1)))
				{
					// FirstBlock and LastBlock step one row down each time they match, so they
					// name the border cells of the next row.
					Block[i].Obj = Instantiate(Obstacle,Block[i].Pos,Quaternion.identity);
					Block[i].Obj.transform.localScale = new Vector3(Obstacle.transform.localScale.x*BlockSize,
					                                                Obstacle.transform.localScale.y*BlockSize,
					                                                Obstacle.transform.localScale.z);
					FirstBlock+=BlocksPerRow;
					Block[i].IsTaken = 3;
				}
				continue;
			}else if( i == LastBlock) // last block of the row
			{
				if(i<(BlocksPerRow*(Rows-1)))
				{	
					Block[i].Obj = Instantiate(Obstacle,Block[i].Pos,Quaternion.identity);
					Block[i].Obj.transform.localScale = new Vector3(Obstacle.transform.localScale.x*BlockSize,
					                                                Obstacle.transform.localScale.y*BlockSize,
					                                                Obstacle.transform.localScale.z);
					LastBlock+=BlocksPerRow;
					Block[i].IsTaken = 3;
				}
				continue;

			}else if(i==NextObstacle) // obstacle block of the row
			{
				Block[i].Obj = Instantiate(Obstacle,Block[i].Pos,Quaternion.identity);
				Block[i].Obj.transform.localScale = new Vector3(Obstacle.transform.localScale.x*BlockSize,
				                                                Obstacle.transform.localScale.y*BlockSize,
				                                                Obstacle.transform.localScale.z);
				Block[i].IsTaken = 3;

				// found obstacle in last column
				if( (i+1) == LastBlock || (i+2) == LastBlock)
				{
					// Pillars go on every second column of every second row. With 15 columns, row
					// 2 gets 32, 34 … 42; at 42, LastBlock is 44, so i+2 matches and the next
					// pillar is 15*4+2 = 62. With an even width, the i+1 test catches the last
					// pillar instead.
					NextObstacleRow+=2;
					NextObstacle = BlocksPerRow*NextObstacleRow+2;
				}else
				{
					NextObstacle+=2;
				}
			}

		}

		// The player is moved onto the spawn cell, and its Movement gets the spawn index as both
		// its current and starting cell.
		Player.transform.position = Block[StartingBlock].Pos;
		Movement playerMovement = Player.GetComponent<Movement>();
		playerMovement.PlayerBlock = StartingBlock;
		playerMovement.StartingBlock = StartingBlock;

		CreatedBoxs = 0;
	}

    /// <summary>
    /// Number of OtherEnemy entries FixedUpdate uses: read in Awake, raised at checkpoints, and set
    /// to zero on the bonus level.
    /// </summary>
    private int OtherEnemyLength;

    /// <summary>
    /// The next checkpoint level, as saved under "TempLevel".
    /// </summary>
    private int tempLevel;

    /// <summary>
    /// Runs after Awake, so the grid, Player and the values loaded from PlayerPrefs are already in
    /// place.
    /// </summary>
    void Start ()
	{


		// Tiers cover levels 1–25, 26–50, 51–75 and 76–100; outside these ranges Enemy[0].Obj is
		// left unchanged.
		if (GameController.instance.GetSelectedLevel () <= 25) {
			Enemy [0].Obj = Enemy [0].EnemyOneObj;
		}else if (GameController.instance.GetSelectedLevel () >= 26 && GameController.instance.GetSelectedLevel () < 51) {
			Enemy [0].Obj = Enemy [0].EnemyTwoObj;
		} else if (GameController.instance.GetSelectedLevel () >= 51 && GameController.instance.GetSelectedLevel () < 76) {
			Enemy [0].Obj = Enemy [0].EnemyThreeObj;
		} else if (GameController.instance.GetSelectedLevel () >= 76 && GameController.instance.GetSelectedLevel () <= 100) {
			Enemy [0].Obj = Enemy [0].EnemyFourObj;
		} 
		tempLevel = PlayerPrefs.GetInt ("TempLevel");

		// Checkpoints fall every five levels from 6 (6, 11, 16 …). Each adds 5 boxes, 1 enemy, 1
		// of each of the six power-ups, 2 coins, 15 seconds and 1 other-enemy type, then saves
		// everything.
		if (GameController.instance.GetSelectedLevel () == tempLevel)
		{
			
			NumberOfBoxes = NumberOfBoxes + 5;
			Enemy[0].Amount++;
			Bonus [0].Amount+=1;
			Bonus [1].Amount+=1;
			Bonus [2].Amount+=1;
			Bonus [3].Amount+=1;
			Bonus [4].Amount+=1;
			Bonus [5].Amount+=1;
			RandomCoins[0].Amount+=2;
			timercounter.time = timercounter.time + 15;
			OtherEnemyLength +=1;
			// These checkpoints coincide with an enemy tier change, so the values drop back to
			// starting levels, with one other-enemy type instead of none.
			if (PlayerPrefs.GetInt ("TempLevel") == 26 || PlayerPrefs.GetInt ("TempLevel") == 51 || PlayerPrefs.GetInt ("TempLevel") == 76)
			{
				NumberOfBoxes = 15;
				OtherEnemyLength = 1;
				Enemy [0].Amount = 1;
				Bonus [0].Amount = 1;
				Bonus [1].Amount = 1;
				Bonus [2].Amount = 1;
				Bonus [3].Amount = 1;
				Bonus [4].Amount = 1;
				Bonus [5].Amount = 1;
				RandomCoins[0].Amount = 12;
				timercounter.time = 90;
			}

			// Saving TempLevel + 5 means later stages match only at the next checkpoint.
			tempLevel = tempLevel + 5;
			PlayerPrefs.SetInt ("TempLevel" , tempLevel);
			PlayerPrefs.SetInt ("EnemyAmount" , Enemy [0].Amount);
			PlayerPrefs.SetInt ("SpeedBonus" , Bonus [0].Amount);
			PlayerPrefs.SetInt ("RangeBonus" , Bonus [1].Amount);
			PlayerPrefs.SetInt ("LivesBonus" , Bonus [2].Amount);
			PlayerPrefs.SetInt ("RemoteBombBonus" , Bonus [3].Amount);
			PlayerPrefs.SetInt ("TimeCollectBonus" , Bonus [4].Amount);
			PlayerPrefs.SetInt ("PutMultipleBombPower" , Bonus [5].Amount);
			PlayerPrefs.SetFloat ("LevelTime" , timercounter.time);
			PlayerPrefs.SetInt ("CoinsAmount" , RandomCoins[0].Amount);
			PlayerPrefs.SetInt ("NumberOfBoxes", NumberOfBoxes);
			PlayerPrefs.SetInt ("OtherEnemysLength", OtherEnemyLength);
		}

		// Applied after the save above, so bonus-level overrides are not written to PlayerPrefs
		// here. The bonus level has no enemies, 20 coins, 60 seconds, speed 15 and Reload bombing;
		// other levels use WaitForExplosion and speed 10.
		int bonusLevel = PlayerPrefs.GetInt ("BonusLevel");
		if (GameController.instance.GetSelectedLevel () == bonusLevel)
		{
			IsBonusLevel = true;
			Enemy [0].Amount = 0;
			RandomCoins [0].Amount = 20;
			timercounter.time = 60;
			gameObject.GetComponent<UIManager> ().StageCountText.text = "BONUS LEVEL";
			OtherEnemyLength = 0;
			Player.GetComponent<BombManager>().BombingType = BombManager.BombingTypes.Reload;
			playermovement.Speed = 15;
		} else 
		{
			Player.GetComponent<BombManager>().BombingType = BombManager.BombingTypes.WaitForExplosion;
			playermovement.Speed = 10;
		}
	}
	

	/// <summary>
	/// Fills the grid over several ticks, since each Create method places a cell only by random
	/// chance and may leave its count short.
	/// </summary>
	void FixedUpdate () 
	{

		// Boxes come first; enemies and coins wait for CreatedBoxs to equal NumberOfBoxes.
		if (CreatedBoxs < NumberOfBoxes)
			CreateBoxs ();

		// While the player's cell holds the door and its BombManager reports a spawned bomb, the
		// warning sound plays every tick and door enemies are spawned up to each Amount.
		if (Block [playermovement.PlayerBlock].HasDoor&&playermovement.GetComponent<BombManager> ().isSpawanBomb == true) {
			SoundManager.instance.DoorCreateEnemyWarningSound.Play ();

			for (int i = 0; i < DoorEnemy.Length; i++) 
			{
				if (DoorEnemy [i].Created < DoorEnemy[i].Amount) 
				{
					DorCreateEnemy (i);
				}	
			}

		} else 
		{
			// Resetting the count lets DoorEnemy[0] spawn another batch the next time the door
			// cell is bombed.
			DoorEnemy [0].Created = 0;
		}

        // Cleared by any enemy spawn attempt this tick or by unfinished boxes; coin spawning does
        // not clear it, so GameReady can turn true while coins are still being placed.
        bool TimeToMove = true;
        if (CreatedBoxs == NumberOfBoxes)
        {
            for (int i = 0; i < Enemy.Length; i++)
            {
                if (Enemy[i].Created < Enemy[i].Amount)
                {
                    CreateEnemies(i);
                    TimeToMove = false;
                }
            }
        }
        if (CreatedBoxs == NumberOfBoxes)
        {
            // Bounded by OtherEnemyLength, not OtherEnemy.Length.
            for (int i = 0; i < OtherEnemyLength; i++)
            {
                if (OtherEnemy[i].Created < OtherEnemy[i].Amount)
                {
                    CreateOtherEnemies(i);
                    TimeToMove = false;
                }
            }
        }



			if (CreatedBoxs == NumberOfBoxes)
			{
				for (int i = 0; i < RandomCoins.Length; i++) {
					if (RandomCoins [i].Created < RandomCoins [i].Amount) {
						CoinCreateRandomaly (i);
					}
				}
			} else 
			{
				TimeToMove = false;
			}


        if(TimeToMove)
			GameReady = true;
	}

	/// <summary>
	/// One pass over the grid in which each free cell has a 1-in-20 chance of a box, so FixedUpdate
	/// may need several calls to reach NumberOfBoxes.
	/// </summary>
	void CreateBoxs()
	{

		for (int i = 0; i < Block.Length; i++)
		{

			if (CreatedBoxs == NumberOfBoxes)
				break;

			// Keeps the spawn cell and its left and lower neighbours clear so the player can move
			// at start.
			if(i==StartingBlock)
				continue;
			
			if(i==StartingBlock-1)
				continue;
			
			if(i==StartingBlock+BlocksPerRow)
				continue;


			if (Block [i].IsTaken == 0)
			{
				// The int overload of Random.Range excludes the upper bound, so this yields 0–19.
				int rand = Random.Range (0 ,20);
				if (rand == 0) 
				{
					if ( (Block [i].HasKey == true && KeyHidden == false && Block [i].HasDoor == true && DoorHidden == false)||(Block [i].HasKey == false && Block [i].HasDoor ==false)) 
					{
						Block [i].Obj = Instantiate (Box, Block [i].Pos, Quaternion.identity);
						Block [i].Obj.transform.localScale = new Vector3 (Box.transform.localScale.x * BlockSize,
													Box.transform.localScale.y * BlockSize,
													Box.transform.localScale.z);
						if (IsBonusLevel == true) {
							Block [i].CoinObj = Instantiate (Coin, Block [i].Pos, Quaternion.identity);
							Block [i].CoinObj.transform.localScale = new Vector3 (Coin.transform.localScale.x * BlockSize,
													Coin.transform.localScale.y * BlockSize,
													Coin.transform.localScale.z);
						}

						Block [i].IsTaken = 1;
						CreatedBoxs++;

					}
					// Runs for the chosen cell whether or not a box went in. The first such cell
					// gets the key when FindKey is set, otherwise the door when FindDoor is set.
					// The key is skipped on the bonus level; the door is not.
					if (KeyCreated == false && FindKey == true && IsBonusLevel == false) {
					
						if (IsBonusLevel == true) {
						
						} else
                        {
							KeyCreated = true;
							Block [i].HasKey = true;
							Block [i].KeyObj = Instantiate (Key, Block [i].Pos, Key.transform.rotation);
							Block [i].KeyObj.transform.localScale = new Vector3 (Key.transform.localScale.x * BlockSize,
													Key.transform.localScale.y * BlockSize,
													Block [i].KeyObj.transform.localScale.z);
							Destroy(Block[i].CoinObj);
						}
					}else if (DoorCreated == false && FindDoor == true) 
					{
						DoorCreated = true;
						Block [i].HasDoor = true;
						Block [i].DoorObj = Instantiate (Door, Block [i].Pos, Door.transform.rotation);
						Block [i].DoorObj.transform.localScale = new Vector3 (Door.transform.localScale.x * BlockSize,
							Door.transform.localScale.y * BlockSize,
							Block [i].DoorObj.transform.localScale.z);
						Destroy(Block[i].CoinObj);
					}

					// go limits each cell to one power-up: the first Bonus entry still below its
					// Amount is hidden here with its stats copied in. Cells with a key or door get
					// none, and on the bonus level every entry is skipped.
					bool go = false;
					if (Bonus.Length>0) 
					{
						if (Block [i].HasKey == false && Block [i].HasDoor == false) {
							for (int j = 0; j < Bonus.Length; j++) {
								if (Bonus [j].Created < Bonus [j].Amount) {
									if (go == false) {
										if (IsBonusLevel == true) {
											continue;
										}

										Block [i].HasBonus = true;
										Block [i].BonusObjName = Bonus [j].Obj.name;
										Block [i].BonusObj = Instantiate (Bonus [j].Obj, Block [i].Pos, Bonus [j].Obj.transform.rotation);
										Block [i].BonusObj.transform.localScale = new Vector3 (Bonus [j].Obj.transform.localScale.x * BlockSize,
											Bonus [j].Obj.transform.localScale.y * BlockSize,
											Block [i].BonusObj.transform.localScale.z);
										Block [i].ScoreBonus = Bonus [j].Score;
										Block [i].RangeBonus = Bonus [j].Range;
										Block [i].ReloadBonus = Bonus [j].Reload;
										Block [i].SpeedBonus = Bonus [j].Speed;
										Block [i].LifeBonus = Bonus [j].Life;
										Destroy(Block[i].CoinObj);
										Bonus [j].Created = Bonus [j].Created + 1;
										go = true;
									}
								} 

							}
						}
					}
				}
			}
		
		}
	}

	/// <summary>
	/// Scans cells after StartingBlock + 2*BlocksPerRow, so every enemy sits at least three rows
	/// below the spawn row, and stops once Enemy[n].Created reaches Amount.
	/// </summary>
	void CreateEnemies(int n)
	{
		
		for (int i = 0; i < Block.Length; i++)
		{
			if (Enemy [n].Created == Enemy [n].Amount)
				break;
			
			if(i>StartingBlock+BlocksPerRow*2)
			{
				if(i==StartingBlock-1)
					continue;
				
				if(i==StartingBlock+1)
					continue;
				
				// A cell qualifies only if it is free and none of its four neighbours has IsTaken
				// 2, which spreads spawns apart. The neighbour indices stay in range because free
				// cells never lie in the top or bottom row.
				if (Block [i].IsTaken == 0 && Block[i+1].IsTaken!=2 && Block[i-1].IsTaken!=2 && Block[i+BlocksPerRow].IsTaken!=2 && Block[i-BlocksPerRow].IsTaken!=2) {
					int rand = Random.Range (0 ,20);
					if (rand == 0) 
					{
                        
						// Which component is configured depends on Enemy[0]'s chosen prefab: the
						// third tier uses EnemyFollowPlayer, the others EnemyMovement. Either way,
						// the new enemy gets its cell index in BlockNumber.
						if (Enemy [0].Obj == Enemy [0].EnemyThreeObj) {
							Block [i].Obj = Instantiate (Enemy [n].Obj, Block [i].Pos, Enemy [n].Obj.transform.rotation);
							Block [i].Obj.transform.position = new Vector3 (Block [i].Obj.transform.position.x, Block [i].Obj.transform.position.y, Block [i].Obj.transform.position.z);
							EnemyFollowPlayer enemy = Block [i].Obj.GetComponent <EnemyFollowPlayer> ();
							enemy.BlockNumber = i;
							Block [i].IsTaken = 2;
							Enemy [n].Created = Enemy [n].Created + 1;
							EnemiesAmount++;
						} else 
						{
							Block [i].Obj = Instantiate (Enemy [n].Obj, Block [i].Pos, Enemy [n].Obj.transform.rotation);
							Block [i].Obj.transform.position = new Vector3 (Block [i].Obj.transform.position.x, Block [i].Obj.transform.position.y, Block [i].Obj.transform.position.z);
							EnemyMovement enemy = Block [i].Obj.GetComponent <EnemyMovement> ();
							enemy.BlockNumber = i;
							Block [i].IsTaken = 2;
							Enemy [n].Created = Enemy [n].Created + 1;
							EnemiesAmount++;
						}	

					}
				}
			}
		}
	}

    /// <summary>
    /// Same placement rules as CreateEnemies, applied to OtherEnemy[n] and always configuring
    /// EnemyMovement.
    /// </summary>
    void CreateOtherEnemies(int n)
    {

        for (int i = 0; i < Block.Length; i++)
        {
            if (OtherEnemy[n].Created == OtherEnemy[n].Amount)
                break;

            if (i > StartingBlock + BlocksPerRow * 2)
            {
                if (i == StartingBlock - 1)
                    continue;

                if (i == StartingBlock + 1)
                    continue;

                if (Block[i].IsTaken == 0 && Block[i + 1].IsTaken != 2 && Block[i - 1].IsTaken != 2 && Block[i + BlocksPerRow].IsTaken != 2 && Block[i - BlocksPerRow].IsTaken != 2)
                {
                    int rand = Random.Range(0, 20);
                    if (rand == 0)
                    {

                        
                            Block[i].Obj = Instantiate(OtherEnemy[n].OtherEnemyObj, Block[i].Pos, OtherEnemy[n].OtherEnemyObj.transform.rotation);
                            Block[i].Obj.transform.position = new Vector3(Block[i].Obj.transform.position.x, Block[i].Obj.transform.position.y, Block[i].Obj.transform.position.z);
                            EnemyMovement enemy = Block[i].Obj.GetComponent<EnemyMovement>();
                            enemy.BlockNumber = i;
                            Block[i].IsTaken = 2;
                            OtherEnemy[n].Created += 1;
                            EnemiesAmount++;
                        
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same placement rules, applied to DoorEnemy[n]; new enemies go on random qualifying cells,
    /// not at the door.
    /// </summary>
    void DorCreateEnemy(int n)
    {

        for (int i = 0; i < Block.Length; i++)
        {
            if (DoorEnemy[n].Created == DoorEnemy[n].Amount)
                break;

            if (i > StartingBlock + BlocksPerRow * 2)
            {
                if (i == StartingBlock - 1)
                    continue;

                if (i == StartingBlock + 1)
                    continue;

                if (Block[i].IsTaken == 0 && Block[i + 1].IsTaken != 2 && Block[i - 1].IsTaken != 2 && Block[i + BlocksPerRow].IsTaken != 2 && Block[i - BlocksPerRow].IsTaken != 2)
                {
                    int rand = Random.Range(0, 20);
                    if (rand == 0)
                    {

                        Block[i].Obj = Instantiate(DoorEnemy[n].DoorEnemyObj, Block[i].Pos, DoorEnemy[n].DoorEnemyObj.transform.rotation);
                        Block[i].Obj.transform.position = new Vector3(Block[i].Obj.transform.position.x, Block[i].Obj.transform.position.y, Block[i].Obj.transform.position.z);
                        EnemyMovement enemy = Block[i].Obj.GetComponent<EnemyMovement>();
                        enemy.BlockNumber = i;
                        Block[i].IsTaken = 2;
                        DoorEnemy[n].Created += 1;
                        EnemiesAmount++;



                    }
                }

            }
        }
    }

    /// <summary>
    /// Coins skip the same cells around the spawn as boxes and need only a free cell, with no
    /// neighbour check.
    /// </summary>
    void CoinCreateRandomaly(int n)
    {

        for (int i = 0; i < Block.Length; i++)
        {
            if (RandomCoins[n].Created == RandomCoins[n].Amount)
                break;

            if (i == StartingBlock)
                continue;

            if (i == StartingBlock - 1)
                continue;

            if (i == StartingBlock + BlocksPerRow)
                continue;


            if (Block[i].IsTaken == 0)
            {
                // The chance per free cell is 1 in Amount, e.g. 1 in 12 with the default 12 coins.
                // The break above stops the loop before an Amount of 0 could reach Random.Range.
                int rand = Random.Range(0, RandomCoins[n].Amount);
                if (rand == 0)
                {

                    Block[i].Obj = Instantiate(RandomCoins[n].CoinRandomObj, Block[i].Pos, RandomCoins[n].CoinRandomObj.transform.rotation);
                    Block[i].Obj.transform.position = new Vector3(Block[i].Obj.transform.position.x, Block[i].Obj.transform.position.y, Block[i].Obj.transform.position.z);
                    // Marking the cell 2 keeps later boxes and enemies off it and enemies off its
                    // four neighbours; the coin object is kept in Block[i].Obj.
                    Block[i].IsTaken = 2;
                    RandomCoins[n].Created = RandomCoins[n].Created + 1;
                }
            }
        }
    }
}
