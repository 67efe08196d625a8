/*
 * Spawns enemies in batches at distinct whole-number x positions across the player's horizontal
 * range, after an on-screen countdown. Start runs the countdown, then, if the saved-game flag is
 * set, spawns the enemies still alive in that save, credits the killed ones to enemyCount, and
 * finally hands over to the timed batch loop. Both spawning coroutines share generate, enemyCount,
 * nextIndex and positionTracker, so Start runs them one after the other and never together. OnGUI
 * only reads counter and showCD, which CountDown updates.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyGenerator : MonoBehaviour {
	public int enemyAmount;
	public Rigidbody EnemyCreator;
	public int limit;
	bool generate;
	public int enemyCount;
	int counter;
	bool showCD;
	public int secondRate;
	/// <summary>
	/// Holds every x position used so far, filled at nextIndex; it is sized to limit in Start, so
	/// it must not be used before Start runs.
	/// </summary>
	public int[] positionTracker;
	int nextIndex;
	// Use this for initialization
	public IEnumerator Start () {

		positionTracker =  new int[limit];
		nextIndex = 0;
		generate = true;
		showCD = true;
		yield return StartCoroutine(CountDown());

		//loading saved progress
		bool generateOnStart = PlayerPrefsX.GetBool("generateOnStart");
		if(generateOnStart == true){

			//specify that this isn't the first place to generate, having saved a condition
			PlayerPrefsX.SetBool ("generateOnStart", false);

			//retrieving and resetting saved conditions
			int[] LoadedDetails = PlayerPrefsX.GetIntArray("LoadedDetails");
			// Index 3 of the saved array is read as the killed count and index 4 as the total
			// enemy amount.
			int generateOnStartKilled = LoadedDetails[3];
			int generateOnStartAmount = LoadedDetails[4];

			//begin generation, skipping the no of enemies slain
			int amtToGenerate = generateOnStartAmount - generateOnStartKilled;
			yield return StartCoroutine(GenerateStartEnemies(amtToGenerate));

			//reset the enemyCount field and generate field
			enemyCount += generateOnStartKilled;
			// GenerateStartEnemies always ends with generate false, so it has to be set again here
			// or the batch loop below would exit at once.
			if(enemyCount >= limit) generate = false; else generate = true;
		}

		//normal enemy generation
		yield return StartCoroutine(GenerateEnemies());
	}
	
	// Update is called once per frame
	public void Update () {
	}
	
	public IEnumerator GenerateEnemies(){
		while(generate){
			PlayerController ccontroller = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
			if(enemyCount >= limit){
				generate = false;
				break;
			}
			int randX = 0;
			bool positionTaken = false;
			for (int i = 0; i < enemyAmount && enemyCount < limit; i++) {

				//generate random space on x axis
				randX = (int)Random.Range (ccontroller.leftMost+1, ccontroller.rightMost-1);

				//if it's not the first item, check for equality
				if(nextIndex != 0){
					// After each match it draws a new value and rescans from the start, stopping
					// only when a full pass finds no stored position equal to randX.
					while(true){
						positionTaken = false;
						for(int j = 0; j < nextIndex; j++){
							if(randX == positionTracker[j]){
								positionTaken = true;
								randX = (int)Random.Range(ccontroller.leftMost+1, ccontroller.rightMost-1);
								break;
							}
						}
						if(positionTaken) continue;
						else break;
					}
				}

				//add to array of used x-axis positions
				positionTracker[nextIndex] = randX;

				// create enemy
				Instantiate (EnemyCreator, new Vector3 (randX, -9, 5), Quaternion.identity);
				enemyCount++;
				nextIndex++;
			}
			// One batch of enemyAmount enemies every secondRate seconds; a batch stops early at the
			// limit.
			yield return new WaitForSeconds (secondRate);
		}
	}

	public IEnumerator GenerateStartEnemies(int generateOnStartAmount){
		while(generate){
			PlayerController ccontroller = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
			if(enemyCount >= generateOnStartAmount){
				generate = false;
				break;
			}
			int randX = 0;
			bool positionTaken = false;
			// The whole remainder is spawned in one pass; when enemyCount started at 0, the next
			// while check sees it at the amount and stops.
			for (int i = 0; i < generateOnStartAmount; i++) {

				//generate random space on x axis
				randX = (int)Random.Range (ccontroller.leftMost+1, ccontroller.rightMost-1);
				
				//if it's not the first item, check for equality
				if(nextIndex != 0){
					while(true){
						positionTaken = false;
						for(int j = 0; j < nextIndex; j++){
							if(randX == positionTracker[j]){
								positionTaken = true;
								randX = (int)Random.Range(ccontroller.leftMost+1, ccontroller.rightMost-1);
								break;
							}
						}
						if(positionTaken) continue;
						else break;
					}
				}
				
				//add to array of used x-axis positions
				positionTracker[nextIndex] = randX;
				
				// create enemy
				Instantiate (EnemyCreator, new Vector3 (randX, -9, 5), Quaternion.identity);
				enemyCount++;
				nextIndex++;
			}
		}
		// Two-second pause before Start continues to the regular loop.
		yield return new WaitForSeconds (2);
	}

	public void OnGUI(){
		int xScreenMidPoint = Screen.width/2;
		int yScreenMidPoint = Screen.height/2;
		if (showCD) { 
			GUIStyle myStyle = ((PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController))).myStyle;
			// A 300 by 50 box centred on the screen.
			GUI.Label(new Rect(xScreenMidPoint-150,yScreenMidPoint-25,300,50),"Game starts in: "+counter, myStyle);
		}
	}
	
	public IEnumerator CountDown(){
		// Shows 3, 2 and 1 for a second each; at 0 the label is hidden and the player enabled,
		// followed by one more second before Start goes on.
		for(int i = 3; i >= 0; i--){
			counter = i;
			if(counter == 0){
				showCD = false;
				PlayerController ccontroller = (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
				ccontroller.enabledPlayer();
			}
			yield return new WaitForSeconds(1);
		}
	}
}
