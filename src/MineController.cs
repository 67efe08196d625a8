/*
 * A mine that explodes on enemies, the player and the floor, and is pushed downward by the first
 * laser that hits it.
 */
using UnityEngine;

public class MineController : MonoBehaviour {
	public GameObject explosion;
	/// <summary>
	/// Set by the first laser hit, so later lasers pass through without pushing the mine again.
	/// </summary>
	bool triggered;
	// Use this for initialization
	public virtual void Start () {
		triggered = false;
	}
	
	// Update is called once per frame
	public void Update () {
		
	}
	
	public void OnTriggerEnter(Collider mineHitObject){

		string tag = mineHitObject.gameObject.tag;

		//ignore mine hitting into certain class of objects
		if(tag != "EnemyBullet" && tag != "Life"){

			PlayerController ccontroller = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
			
			//collision operations
			if(tag == "Enemy"){
				Instantiate (explosion, transform.position, transform.rotation);
				// A mine killing an enemy scores the same 10 points as a laser.
				ccontroller.incrementScore(10);
				ccontroller.EnemyKilled();
				Destroy (mineHitObject.gameObject);
				Destroy (gameObject);
			} else if(tag == "Lazer"){
				// Only the first laser is consumed, and the force acts along the mine's own down
				// direction.
				if(!triggered){
					//destroy the laser
					Destroy (mineHitObject.gameObject);

					//set off mine downwards
					rigidbody.AddRelativeForce(Vector3.down * 50);

					//trigger mine
					triggered = true;
				}
			}else if(tag == "Player"){
				//make the plane explode
				Instantiate (explosion, transform.position, transform.rotation);
				
				//make the player respawn
				ccontroller.StartCoroutine(ccontroller.Respawn());
				
				//remove mine from scene
				Destroy (gameObject);
			} else if (tag == "Floor"){
				// make the bomb explode
				Instantiate (explosion, transform.position, transform.rotation);
				
				// remove bomb from scene
				Destroy (gameObject);
			}
		}

	}
}
