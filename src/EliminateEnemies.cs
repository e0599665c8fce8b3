using UnityEngine;

/// <summary>
/// Lives on blast objects and kills the enemies they touch.
/// </summary>
public class EliminateEnemies : MonoBehaviour
{
	[HideInInspector]
	public LevelManager Manager;
	
	public ParticleSystem DestroyEffect;
	
	void Awake()
	{
		Manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Followers are handled on enter; "Enemy"-tagged walkers on stay, so a walker moving into
		// a live blast is also killed.
		if (other.gameObject.tag == "EnemyFollowPlayer")
		{
			if (other.gameObject.GetComponent<EnemyFollowPlayer>()){
				EnemyFollowPlayer enemy2 = other.gameObject.GetComponent<EnemyFollowPlayer>();
				
				// Score is added on every call. The kill counters rise only while the block still
				// holds an object, and since Obj is nulled below, they rise once per enemy.
				UIManager.LevelScore += enemy2.ScoreOnKill3;
				
				if (Manager.Block[enemy2.BlockNumber].Obj != null)
				{
					UIManager.KilledEnemies++;
					Manager.EnemiesDead++;
				}
				
				// This destroys whatever is registered on the enemy's block, not necessarily
				// other.gameObject.
				Destroy(Manager.Block[enemy2.BlockNumber].Obj);
				Manager.Block[enemy2.BlockNumber].Obj = null;
				Manager.Block[enemy2.BlockNumber].IsTaken = 0;
				
				SoundManager.instance.EnemyDeathSound.Play();
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.tag == "Enemy")
		{
			if (other.gameObject.GetComponent<EnemyMovement>()){
				EnemyMovement enemy = other.gameObject.GetComponent<EnemyMovement>();
				
				UIManager.LevelScore += enemy.ScoreOnKill;
				
				if (Manager.Block[enemy.BlockNumber].Obj != null)
				{
					UIManager.KilledEnemies++;
					Manager.EnemiesDead++;
				}
				
				Destroy(Manager.Block[enemy.BlockNumber].Obj);
				Manager.Block[enemy.BlockNumber].Obj = null;
				Manager.Block[enemy.BlockNumber].IsTaken = 0;
				
				SoundManager.instance.EnemyDeathSound.Play();
				
				GameObject tempObj = (GameObject)Instantiate (DestroyEffect.gameObject, gameObject.transform.position, Quaternion.identity);
				ParticleSystem effect = tempObj.GetComponent<ParticleSystem>();
				
				Destroy (tempObj, DestroyEffect.startLifetime);
			}
		}
	}
}
