/*
 * A player laser that flies up in its local space and, on hitting an enemy or an enemy shot,
 * spawns an explosion, awards points through PlayerController and destroys both objects.
 */
using UnityEngine;

public class LazerController : MonoBehaviour {
	
	public int lazerSpeed;
	public GameObject[] explosion;
	
	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// makes the bullet change space
		transform.Translate (Vector3.up * lazerSpeed * Time.deltaTime);
	}
	
	public void OnTriggerEnter(Collider lazerHitObject){

		string tag = lazerHitObject.gameObject.tag;
		// ignore if it's the player
		if(tag != "Player" && tag != "Lazer"){
			PlayerController ccontroller = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
			
			//if it's an enemy, increase the score
			if(tag == "Enemy"){
				// explosion[0] is used for enemies and explosion[1] for enemy shots, so the array
				// needs two entries.
				Instantiate (explosion [0], transform.position, transform.rotation);
				ccontroller.incrementScore(10);
				ccontroller.EnemyKilled();
				Destroy (lazerHitObject.gameObject);
				Destroy (this.gameObject);

			} else if(tag == "EnemyBullet"){
				
				//the bullet epxlodes into the sky
				Instantiate (explosion[1], transform.position, transform.rotation); 
				ccontroller.incrementScore(1);
				Destroy (lazerHitObject.gameObject);
				Destroy(this.gameObject);
				
			}
		}
		
	}

	/// <summary>
	/// Removes the laser once no camera renders it.
	/// </summary>
	public void OnBecameInvisible(){
		Destroy(gameObject);
	}
}
