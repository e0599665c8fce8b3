/*
 * A coin that, when the player touches it, raises the coin count, saves it through GameController
 * and leaves a particle effect.
 */
using UnityEngine;

public class CoinCollcetScript : MonoBehaviour
{
	public static CoinCollcetScript instance;
	
	public GameObject CoinObject;
	[HideInInspector]
	public UIManager uimanager;
	[HideInInspector]
	public GameController GameControll;
	
	public ParticleSystem CoinsDestroyEffect;
	
	private void Awake()
	{
		uimanager = FindObjectOfType(typeof(UIManager)) as UIManager;
		GameControll = FindObjectOfType(typeof(GameController)) as GameController;
		
		if(instance == null)
		{
			instance = this;
		}
		
		// Each coin reloads the saved count on Awake, so all coins in a scene start from the same
		// stored value.
		GameControll.CoinCounter = 0;
		GameControll.CoinCounter = GameControll.GetCoinsHighScores();
	}
	
	void Update ()
	{
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Player")
		{
			GameControll.CoinCounter++;
			GameControll.SetCoinsHighScores(GameControll.CoinCounter);
			
			SoundManager.instance.CoinCollectSound.Play();
			
			DestroyObject (gameObject);
			// Destruction is deferred to the end of the frame, so gameObject's position can still
			// be read here. The effect lives for its particles' start lifetime.
			GameObject effect = Instantiate (CoinsDestroyEffect.gameObject, gameObject.transform.position, Quaternion.identity);
			
			Destroy (effect, CoinsDestroyEffect.startLifetime);
		}
	}
	
}
