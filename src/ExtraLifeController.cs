/*
 * A falling extra-life pickup that flashes by swapping its texture every second, grants the player
 * a life on contact, and is simply removed when it reaches the floor.
 */
using UnityEngine;
using System.Collections;

public class ExtraLifeController : MonoBehaviour {
	
	public Texture2D[] skins;
	
	public int status;

	// Use this for initialization
	public IEnumerator  Start () {
		yield return StartCoroutine(ChangeExtraLifeSkin());
	}
	
	// Update is called once per frame
	public void Update () {
		// makes the extra life go down
		transform.Translate (Vector3.down * 1.0f * Time.deltaTime);
	}

	public void OnTriggerEnter(Collider extralifeHitObject){
		//gets the gameobject's tag making contact with it
		string tag = extralifeHitObject.gameObject.tag;

		//if it's the player, add a life
		if(tag == "Player"){
			// The player is found by object name here, not by tag as in the other scripts.
			PlayerController ccontroller = (PlayerController)GameObject.Find ("PlayerObject").GetComponent(typeof(PlayerController));
			ccontroller.increaseLife();
			Destroy(gameObject);
		
			//if it's the floor
		} else if(tag == "Floor"){
			Destroy(gameObject);

		}
	}
	
	public IEnumerator ChangeExtraLifeSkin(){
		status = 0;
		// Alternates skins[1] and skins[0] once a second, starting with skins[1], for as long as
		// the object lives, so skins needs at least two entries.
		while(true){
			if(status == 0){
				status = 1;
				transform.gameObject.renderer.material.mainTexture = skins[1];
			} else {
				status = 0;
				transform.gameObject.renderer.material.mainTexture = skins[0];
			}
			yield return new WaitForSeconds(1);
		}
		
	}
}
