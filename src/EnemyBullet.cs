/*
 * Flies a bullet straight once it is aimed. It is removed off-screen or on hitting a box or the
 * player, who also loses a life.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
	private float speed;
	private Vector2 _direction;
	private bool isReady;
	[HideInInspector]
	private PlayerDamage DamagePlayer;
	
	void Awake()
	{
		DamagePlayer = FindObjectOfType(typeof(PlayerDamage)) as PlayerDamage;
		speed = 7f; 
		isReady = false;
	}
	
	void Start ()
	{
	}
	
	public void SetDirection(Vector2 direction)
	{
		// Normalized so the bullet travels at 7 units per second whatever the given vector's
		// length. A zero vector stays zero and leaves the bullet still.
		_direction = direction.normalized;
		
		isReady = true;
	}
	
	void Update ()
	{
		if (isReady)
		{
			Vector2 position = transform.position;
			
			position += _direction * speed * Time.deltaTime;
			
			transform.position = position;
			
			
			// The view bounds are recomputed each frame, so a moving camera shifts where bullets
			// are removed.
			Vector2 min = Camera.main.ViewportToWorldPoint (new Vector2 (0, 0));
			Vector2 max = Camera.main.ViewportToWorldPoint (new Vector2 (1, 1));
			if (transform.position.x < min.x || transform.position.x > max.x || transform.position.y < min.y || transform.position.y > max.y) {
				Destroy (gameObject);
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D target)
	{
		if(target.gameObject.tag == "Box")
		{
			Destroy(gameObject);
		}
		
		if(target.gameObject.tag == "Player")
		{
			Destroy(gameObject);
			
			DamagePlayer.TakeLife();
		}
	}
}
