/*
 * Fires enemy bullets at the player whenever the gun sits exactly on the player's x or y and its
 * cooldown has run out. FixedUpdate counts the cooldown down and calls FireEnemyBullet, which
 * spawns a bullet at the gun aimed along the gun-to-player vector.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour
{
    public GameObject EnemyBulletGo;
    GameObject target;
    float Range;
    public float Speed;

    [HideInInspector]
    public float ExplosionTimer = 2f;
    [HideInInspector]
    public LevelManager manager;


    // Start is called before the first frame update
    void Start()
    {
        manager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
        target = GameObject.FindWithTag("Player");
    }

    void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime is the fixed step; counting stops once the value is no
        // longer positive.
        if (ExplosionTimer > 0)
        {
            ExplosionTimer -= Time.deltaTime;
        }

        if (transform.position.x == target.transform.position.x && ExplosionTimer < 0)
        {
            
        
            SoundManager.instance.EnemyBulletFireSound.Play();
            FireEnemyBullet();
            // Resetting to 2 here also keeps the y check below from firing a second bullet in the
            // same step when both axes match.
            ExplosionTimer = 2f;
        }

        if (transform.position.y == target.transform.position.y && ExplosionTimer < 0)
        {
            
            SoundManager.instance.EnemyBulletFireSound.Play();
            FireEnemyBullet();
            ExplosionTimer = 2f;
        }

    }
    public void FireEnemyBullet()
    {
        GameObject target = GameObject.FindGameObjectWithTag("Player");
        if (target != null)
        {
            GameObject bullet = Instantiate(EnemyBulletGo);
            bullet.transform.position = transform.position;
            // The vector is not normalised, so its length is the distance to the player.
            Vector2 direction = target.transform.position - bullet.transform.position;
            bullet.GetComponent<EnemyBullet>().SetDirection(direction);
        }
    }

    void OnCollisionEnter2D(Collision2D target)
    {
        if (target.gameObject.tag == "Enemy")
        {
            gameObject.GetComponent<Collider2D>().isTrigger = true;

        }

    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.gameObject.tag == "Left")
        {
        }

        if (target.gameObject.tag == "Right")
        {
        }

        if (target.gameObject.tag == "Up")
        {
        }

        if (target.gameObject.tag == "Down")
        {
        }


    }
}
