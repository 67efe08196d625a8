/*
 * Moves an enemy bullet forward on every frame. When it touches the player it spawns an explosion,
 * lowers the player's health and destroys itself. It is also destroyed once no camera can see it.
 */
using UnityEngine;

[System.Serializable]
public class EnemyBulletController : MonoBehaviour {
	
	public  int enemyBulletSpeed;
	public  GameObject explosion;
	
	// Use this for initialization
	public virtual void Start ()
	{
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		transform.Translate(Vector3.forward * enemyBulletSpeed*Time.deltaTime);
	}
	
	public virtual void  OnTriggerEnter (Collider bulletHitObject)
	{
		// Hits on enemies and on other enemy bullets are ignored. Any tag other than Player falls
		// through to default and does nothing.
		if (bulletHitObject.gameObject.tag != "Enemy" && bulletHitObject.gameObject.tag != "EnemyBullet")
		{
			switch (bulletHitObject.gameObject.tag)
			{
				case "Player":
				{
					PlayerController player = (PlayerController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof (PlayerController));
					Instantiate(explosion, transform.position, transform.rotation);
					player.DeductHealth();
					Destroy(gameObject);
					break;
				}
				default:
				{
					break;
				}
			}
		}
	}
	
	public virtual void OnBecameInvisible()
	{
		Destroy(gameObject);
	}
	
	public virtual void Main ()
	{
	}
	
}
