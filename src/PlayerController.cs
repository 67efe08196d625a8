/*
 * Runs the player ship. Start sets score, health, lives and kill count either from a saved game
 * passed in through PlayerPrefsX keys or from a Players object for currentLevel. Each frame,
 * Update reads rotation, thrust, fire, save and load input, while coroutines place mines and extra
 * lives on timers. Hitting an Enemy or the Floor, or health reaching zero, runs Respawn. Respawn
 * costs a life and either resets the ship after a three-second countdown or leaves it disabled,
 * which brings up the game-over buttons in OnGUI. The level completes once enemiesKilled equals
 * the EnemyGenerator limit, which spawns a single portal.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class PlayerController : MonoBehaviour {

	public int playerSpeed ;
	public Rigidbody lazer;
	/// <summary>
	/// Overwritten each enabled frame from the camera's screen edges. GenerateLifer reads them as
	/// the random X range for spawns.
	/// </summary>
	public float leftMost;
	public float rightMost;
	public int life;
	public int score;
	/// <summary>
	/// Gates every input in Update and the spawning in GenerateLifer. disablePlayer and
	/// enabledPlayer switch it together with gravity.
	/// </summary>
	public bool enablePlayer;
	public GameObject explosion ;
	public bool dead;
	public Transform startPosition;
	public bool showCD;
	public Texture2D spaceShipSteady ;
	public Texture2D spaceShipMoving ;
	
	public GameObject currentObjContainer;
	public GameObject playerObject;
	public GameObject portal;
	public GameObject mine;
	public Rigidbody extralife;
	/// <summary>
	/// Stays true after the first portal spawn, so no second portal appears and GenerateLifer stops
	/// spawning.
	/// </summary>
	private bool completedLevel;
	public bool lifeGenerator;
	private int enemiesKilled;
	public int health;
	
	public int currentLevel;
	public string playerName;
	public Texture2D[] skins;
	public Players playerSettings;
	/// <summary>
	/// Written by both DisplaySLMessage and DeadCountDown. OnGUI shows it only during the death
	/// countdown.
	/// </summary>
	private int deadCounter;
	public GUISkin style;
	public GUIStyle myStyle;
	private string gameStatus ;
	private bool displayLS ;
	
		public virtual IEnumerator Start () {
			displayLS = false;
			playerSettings= new Players(currentLevel);
			playerName = playerSettings.player_name;
			
			// Set by LoadSavedGame just before it reloads a scene, so the new instance's Start
			// takes the saved-game branch.
			bool isLevelLoaded = PlayerPrefsX.GetBool("isLevelLoaded");
			if(isLevelLoaded){
				transform.position = PlayerPrefsX.GetVector3 ("PlayerPosition");
				transform.eulerAngles =PlayerPrefsX.GetVector3 ("PlayerRotation");
				// Layout written by LoadSavedGame: [0] score, [1] health, [2] lives, [3] enemies
				// killed. Index 4 is not read here.
				int[] loadedGame =PlayerPrefsX.GetIntArray ("LoadedDetails");
				score=loadedGame[0];
				health =loadedGame[1];
				life =loadedGame[2];
				// Clearing isLevelLoaded makes the saved state apply to this one start only.
				PlayerPrefsX.SetBool ("generateOnStart",true);				PlayerPrefsX.SetBool("isLevelLoaded",false);
				gameStatus = "Game Loaded";
				StartCoroutine( DisplaySLMessage () );
				enemiesKilled = loadedGame[3];

				
			}
			else{
				score = playerSettings.score;
				life =playerSettings.life;
				health = playerSettings.health;
				enemiesKilled=0;
				
			}
			myStyle.normal.textColor = Color.red;
			showCD = false;
			// The ship starts with no input and no gravity until enabledPlayer runs.
			disablePlayer();
			dead = false; 
			currentObjContainer=gameObject;
			// Needs a child named "Player". Update swaps that child's texture every frame.
			playerObject=currentObjContainer.transform.Find("Player").gameObject;
			completedLevel=false;
			
			lifeGenerator=false;
			
			
			// GenerateLifer loops forever alongside. Start itself waits on GenerateMines, which
			// places one mine after about ten seconds.
			StartCoroutine(GenerateLifer());
			
			yield return StartCoroutine(GenerateMines());
			
			
			
		}
	
	// Update is called once per frame
	public virtual void  Update (){
		// Reset to the steady texture every frame, so the moving texture shows only on frames
		// where thrust is applied.
		playerObject.renderer.material.mainTexture=spaceShipSteady;
		
		if(enablePlayer){
			
			if(Input.GetKeyDown(KeyCode.Space))
				Instantiate(lazer,transform.position,transform.rotation);
			leftMost = Camera.main.ScreenToWorldPoint (new Vector3 ( 0, 0, 0)).x;
			rightMost =Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0 , 0)).x;
			
				// Turns up to 200 degrees per second at full Horizontal axis, scaled by frame
				// time.
				transform.Rotate(Vector3.back*200 *Input.GetAxis("Horizontal") * Time.deltaTime);
			
			// Thrust needs Up Arrow held and uses the Vertical axis, moving along the ship's local
			// up direction.
			if(Input.GetKey (KeyCode.UpArrow)){
					transform.Translate(Vector3.up *playerSpeed * Input.GetAxis("Vertical") *Time.deltaTime);
					playerObject.renderer.material.mainTexture=spaceShipMoving;
				}
			
			// GetKey fires on every frame the key is held, so a held S saves and restarts the
			// message coroutine repeatedly.
			if(Input.GetKey(KeyCode.S)){
				SaveCurrentGame();
				gameStatus = "Game Saved";
				StartCoroutine( DisplaySLMessage () );
			}
			
			if(Input.GetKey(KeyCode.L)){
				
				// On success a scene load is already requested, so this object does not carry on
				// into the next level.
				bool isSaved = LoadSavedGame();
				if(isSaved)
					gameStatus = "Game Loaded";
				else
					gameStatus = "No saving records were found";
				
				StartCoroutine( DisplaySLMessage () );
			}
			
			CompleteLevel();
			
		}
		

	}
	
	public virtual void SaveCurrentGame ()
	{

			// Enemy count read from the EnemyGenerator on the MainCamera-tagged object and stored
			// with the save.
			int spawnedCount =((EnemyGenerator)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(EnemyGenerator))).enemyCount;
			
			var dbObject = new DBClass();
			// Argument order fixes the record layout that LoadSavedGame reads back by index.
			dbObject.SaveGame (playerName,
				score,health,life,currentLevel,
				enemiesKilled,spawnedCount,transform.position.x,
				transform.position.y,transform.position.z,
				transform.rotation.eulerAngles.x,transform.rotation.eulerAngles.y,transform.rotation.eulerAngles.z);
			

				
	}

	
	public virtual bool LoadSavedGame ()
	{
		var dbObject = new DBClass();
		UnityScript.Lang.Array savedGame =dbObject.LoadGame(playerName) as UnityScript.Lang.Array;
		// No record is signalled by a null result or a first element of "empty".
		string name = savedGame == null ? "empty" : (string)savedGame[0];
		if( name != "empty"){
			// Elements 8 to 13 hold position and rotation. Each is parsed as an int before being
			// stored.
			int x = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[8].ToString());
			int y = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[9].ToString());
			int z = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[10].ToString());
			int xr = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[11].ToString());
			int yr = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[12].ToString());
			int zr = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[13].ToString());
			
			// Values go through PlayerPrefsX because the scene load replaces this object. The new
			// instance's Start reads them back.
			PlayerPrefsX.SetVector3 ("PlayerPosition", new Vector3 (x,y,z));
			PlayerPrefsX.SetVector3 ("PlayerRotation", new Vector3 (xr,yr,zr));
			int[] playerDetails = new int[5];
			playerDetails[0] = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[2].ToString());
			playerDetails[1] = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[3].ToString());
			playerDetails[2] = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[4].ToString());
			playerDetails[3] = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[6].ToString());
			playerDetails[4] = UnityScript.Lang.UnityBuiltins.parseInt (savedGame[7].ToString());
			PlayerPrefsX.SetIntArray ("LoadedDetails", playerDetails);
			PlayerPrefsX.SetBool("isLevelLoaded",true);
			// Element 5 holds the saved level, used as the scene index.
			Application.LoadLevel(UnityScript.Lang.UnityBuiltins.parseInt (savedGame[5].ToString()));
			return true ;
		}
		else{
			return false;
		}
		
	}
	
	public virtual IEnumerator DisplaySLMessage ()
	{
		displayLS = true;
		// Counts 3, 2, 1, 0 with a one-second wait after each. The message hides at 0, so it shows
		// for about three seconds.
		for (int c =3 ; c>=0; c--){
			deadCounter = c;
			if(c ==0)
				displayLS = false;
			yield return  new WaitForSeconds(1) ;
		}
	}

	public virtual IEnumerator GenerateMines ()
	{
		// Waits one second for each of c = 10 down to 1, so the mine appears about ten seconds in,
		// then the loop ends.
		for (int c =10 ; c>=0; c--){
			if(c== 0){
				Instantiate(mine,new Vector3(0,0,5),Quaternion.identity);
				break;	
			}
			yield return  new WaitForSeconds(1) ;
		}
	}

	//Delete Player lifes
	public virtual void deductLife (){
		life -=1;
	}
	
	//Increment Player lifes
	public virtual void increaseLife (){
		life +=1;
	}
	
	//Deducts Players Health
	public virtual void DeductHealth (){
		// Each hit removes 10. Respawn runs only when health lands exactly on 0, e.g. ten hits
		// from 100.
		health -= 10;
		if(health ==0)
			StartCoroutine(Respawn());
	}
	
	//Adds to players score
	public virtual void incrementScore (int incrementBy){
		score +=incrementBy;
	}
	
	//Enables player to fire weapon
	public virtual void enabledPlayer (){
		enablePlayer = true;
		rigidbody.useGravity =true;
		
	}
	
	//disables player from firing weapon
	public virtual void disablePlayer (){
		
		enablePlayer =false;
		rigidbody.useGravity =false;
	}
	
	//Counts the enemies the player has destroyed
	public virtual void EnemyKilled (){
		enemiesKilled++;
	}
	
	//Called to complete a level
	public virtual void CompleteLevel (){
		
		//Get the number of enemies to generate from the Main Camera
		int enemiesToKill =((EnemyGenerator)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(EnemyGenerator))).limit;
		// Equality check against the generator's limit, run every enabled frame from Update.
		if(enemiesKilled == enemiesToKill && !completedLevel){
			completedLevel = true;
			//Generate portal to the next level
			Instantiate(portal,new Vector3(0,-9,5),Quaternion.identity);

		}
	}

	//Generate extra lives at random points
	public virtual IEnumerator GenerateLifer ()
	{
		// An active cycle waits 10 s, places a mine at y = -5, waits 10 s more, then places an
		// extra life at y = 8 and a mine at y = -7. An inactive cycle waits 20 s in all.
		while(true){
			yield return  new WaitForSeconds(10) ;
			if(enablePlayer && !completedLevel){
				//generate a mine
				var randX = UnityEngine.Random.Range( leftMost, rightMost);
				//Generate mine
				Instantiate(mine,new Vector3(randX,-5,5),Quaternion.identity);
				//wait
				yield return  new WaitForSeconds(10) ;
				lifeGenerator = false;
				
				if(!lifeGenerator){  
					randX = UnityEngine.Random.Range( leftMost, rightMost);
					Instantiate(extralife,new Vector3(randX,8,5),Quaternion.identity);
					randX = UnityEngine.Random.Range( leftMost, rightMost);
					Instantiate(mine,new Vector3(randX,-7,5),Quaternion.identity);
					lifeGenerator =true;
					}
			}
			else{
				yield return  new WaitForSeconds(10) ;
			}
		}

	}
	

	//Called to respawn player
	public virtual IEnumerator Respawn (){
		dead =true;
		Instantiate(explosion,transform.position,transform.rotation);
		disablePlayer();
		deductLife();
		
		// dead was just set, so this depends on lives left after the deduction, e.g. 1 life
		// becomes 0 and takes the else branch.
		if(dead && life >0){
				
				health = 100;
	
				transform.position = new Vector3(0,7,5);
				transform.rotation = Quaternion.identity;
				StartCoroutine(DeadCountDown());
				// Clears bullets, extra lives and mines so the restored ship does not reappear
				// into them.
				DestroyObjectsWithTag("EnemyBullet");
				DestroyObjectsWithTag("Life");
				DestroyObjectsWithTag("Mine");
				
				// Matches the three visible seconds of DeadCountDown before control returns.
				yield return  new WaitForSeconds(3) ;
				
				enablePlayer = true ;
				rigidbody.useGravity =true;
				dead = false;
				
			}
		else{
			// On the last life the ship stays disabled and dead stays true. OnGUI then shows the
			// game-over buttons because life is at most 0.
			transform.position = new Vector3(0,7,5);
			transform.rotation = Quaternion.identity;
			//Destroy all enemy bullets
			DestroyObjectsWithTag ("EnemyBullet");
			//Destroy Lifes
			DestroyObjectsWithTag ("Life");
		}
		
		
	}



	
	
	public virtual void OnGUI (){
		GUI.skin = style;
		
		GUI.Label(new Rect(Screen.width-200,5,200,20),"Player: "+playerName);	
		GUI.Label(new Rect(10,5,80,20),"Score: "+score);
		GUI.Label(new Rect(90,5,80,20),"Life: "+life);
		GUI.Label(new Rect(170,5,80,20),"Health: "+health);
		
		//Cordinates for postioning the label in the center
		var x = Screen.width/2 - 150;
		var y= Screen.height/2 - 25;
		
		if(showCD){
			
			// myStyle is shared by both labels, so its colour is set before each one and left red
			// afterwards.
			myStyle.normal.textColor = Color.white;
			GUI.Label(new Rect(x+75,y-15,150,20),"DEAD ! " + life + " lifes remaining",myStyle);
			myStyle.normal.textColor = Color.red;
			GUI.Label(new Rect(x+75,y+15,150,20),"Game continues in: "+deadCounter,myStyle);
		}
		
		
		//Generate Restart Options
		if(life <=0){
				
				myStyle.normal.textColor = Color.green;
				// Font size set here persists on the shared style for later labels, including the
				// save and load message.
				myStyle.fontSize = 30;
			
				GUI.Label(new Rect(x,y-70,300,20),"GAME OVER",myStyle);
			
			// Save Score stores name and score before loading scene 5. Continue loads scene 5
			// without storing anything.
			if(GUI.Button(new Rect(x,y-30,300,50),"Save Score")){
				var dbObject = new DBClass();
				dbObject.InsertInfo(playerName,score);
				Application.LoadLevel(5);
			}
			if(GUI.Button(new Rect(x,y+30,300,50),"Continue")){
				Application.LoadLevel(5);
			}
		}
		if(displayLS){
			myStyle.normal.textColor = Color.green;
			myStyle.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(x,y-20,300,20),gameStatus,myStyle);
		}
	}
	
	//Called from the game's trigger method
	public virtual void OnTriggerEnter ( Collider other  ){
		
		var tag = other.gameObject.tag;
		// An enemy collision both counts as a kill and costs the player a life.
		if(tag == "Enemy"){
			Destroy(other.gameObject);
			EnemyKilled();
			
			StartCoroutine(Respawn());
		}
		else if(tag =="Floor"){
			StartCoroutine(Respawn());
		}
		
	}

	//Count down function
	public virtual IEnumerator DeadCountDown (){
		// Same timing as DisplaySLMessage. The OnGUI countdown reads deadCounter and is visible
		// while showCD is true.
		showCD = true;
		for (int c =3 ; c>=0; c--){
			deadCounter = c;
			if(c ==0)
				showCD = false;
			yield return  new WaitForSeconds(1) ;
		}
	}
	
	//To destroy objects tagged by the passed tag
	public virtual void DestroyObjectsWithTag (string objToDestroy ){
        GameObject[] objects = GameObject.FindGameObjectsWithTag(
				objToDestroy);
        for (int i = 0; i < objects.Length; i++)
        {
            Destroy(objects[i]);
        }
		
		
	}
}
