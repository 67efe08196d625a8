/*
 * Shows end-of-level options when the player enters the portal. The trigger disables the player
 * and sets a flag. OnGUI then offers either a game-completed screen on level 4, with save-score
 * and continue buttons that load scene 5, or a button that stores the player's name, score, health
 * and lives through Players and loads scene currentLevel + 1.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[Serializable]
public class PortalController : MonoBehaviour {

	private bool displayLevelButton;
	// Use this for initialization
	public virtual void  Start (){
		displayLevelButton = false;
	}
	
	// Update is called once per frame
	public virtual void  Update (){

	}
	public virtual void  OnTriggerEnter ( Collider  sphereCollider  ){
	
		// The entering collider's tag is checked, but the controller is then fetched by a separate
		// Player-tag lookup.
		if(sphereCollider.collider.tag == "Player" ){
			displayLevelButton = true;
			PlayerController myPlayObj = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
			myPlayObj.disablePlayer();
			myPlayObj.transform.rigidbody.useGravity = false;
		}
	}
	
	public virtual void  OnGUI (){
		PlayerController myObject = 
					(PlayerController)GameObject.
					FindGameObjectWithTag("Player").
					GetComponent(typeof(PlayerController));
		
		// GUIStyle is a class, so the colour and size set here change the player's own style
		// object too.
		GUIStyle myStyle = myObject.myStyle;
		GUI.skin = myObject.style;
		
		if(displayLevelButton){
			
			//Get Level
			int clevel = myObject.currentLevel;
			
			var x = Screen.width/2 - 150;
			var y= Screen.height/2 - 25;
			if(clevel ==4){
				myStyle.normal.textColor = Color.green;
				myStyle.fontSize = 30;
				GUI.Label(new Rect(x,y-70,300,20),"Game Completed !",myStyle);

				if(GUI.Button(new Rect(x,y-30,300,50),"Save Score")){
					var dbObject = new DBClass();
					dbObject.InsertInfo(myObject.playerName,myObject.score);
					Application.LoadLevel(5);
				}
				if(GUI.Button(new Rect(x,y+30,300,50),"Continue")){
					Application.LoadLevel(5);
				}
			}
			else if(GUI.Button(new Rect(x,y,300,50),"Start Level "+(clevel+1))){
				//Create New Player Object and Save details
				var playerSettings = new Players(myObject.playerName,myObject.score,myObject.health, myObject.life);
				// Details are stored before the scene switch destroys this player object.
				playerSettings.SavePlayerDetails();

				Application.LoadLevel(clevel+1);
			}
		
		}
	}
}
