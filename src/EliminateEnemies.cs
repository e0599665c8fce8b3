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
			// An enemy is disabled as it is killed, so score and kill counters rise once per enemy,
			// whichever blast cell or its own explosion handler comes first.
			if (other.gameObject.GetComponent<EnemyFollowPlayer>() && other.gameObject.GetComponent<EnemyFollowPlayer>().enabled){
				EnemyFollowPlayer follower = other.gameObject.GetComponent<EnemyFollowPlayer>();
				follower.enabled = false;
				
				UIManager.LevelScore += follower.ScoreOnKill3;
				UIManager.KilledEnemies++;
				Manager.EnemiesDead++;
				
				// The touched enemy is destroyed; its block is freed while it still holds it.
				Destroy(other.gameObject);
				if (Manager.Block[follower.BlockNumber].Obj == other.gameObject)
				{
					Manager.Block[follower.BlockNumber].Obj = null;
					Manager.Block[follower.BlockNumber].IsTaken = 0;
				}
				
				SoundManager.instance.EnemyDeathSound.Play();
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (other.gameObject.tag == "Enemy")
		{
			// Stay repeats every physics step until the deferred destroy, so only an enemy still
			// enabled is killed and counted.
			if (other.gameObject.GetComponent<EnemyMovement>() && other.gameObject.GetComponent<EnemyMovement>().enabled){
				EnemyMovement enemy = other.gameObject.GetComponent<EnemyMovement>();
				enemy.enabled = false;
				
				UIManager.LevelScore += enemy.ScoreOnKill;
				UIManager.KilledEnemies++;
				Manager.EnemiesDead++;
				
				Destroy(other.gameObject);
				if (Manager.Block[enemy.BlockNumber].Obj == other.gameObject)
				{
					Manager.Block[enemy.BlockNumber].Obj = null;
					Manager.Block[enemy.BlockNumber].IsTaken = 0;
				}
				
				SoundManager.instance.EnemyDeathSound.Play();
				
				GameObject effect = Instantiate (DestroyEffect.gameObject, gameObject.transform.position, Quaternion.identity);
				
				Destroy (effect, DestroyEffect.startLifetime);
			}
		}
	}
}
