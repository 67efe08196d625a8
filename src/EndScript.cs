/*
 * Runs the end screen. Start creates a DBClass and loads the global top ten, plus that player's
 * own scores when a player name is saved in PlayerPrefs. OnGUI then draws, on every call, a button
 * that reloads scene 0, two buttons that switch between the highscore table and the own-score
 * table, and the selected table with a rank, name and score per row. The allVisible and ownVisible
 * flags and the two arrays are the state shared between the buttons and the drawing code.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class EndScript : MonoBehaviour {
	
	public Array allPlayers;
	public Array ownScores;
	public int count;
	public string textfield;
	public GUISkin style;
	public  DBClass myDB;
	private bool allVisible;
	private bool ownVisible;
	private int rank;
	
	public EndScript()
	{
		allPlayers = new Array();
		ownScores = new Array();
		textfield = "Enter name";
	}
	
	public virtual void Start ()
	{
		// The database object must exist before getData runs, because getData calls its delegates.
		myDB = new DBClass();
		getData();
		allVisible = true;
		ownVisible = false;
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void  OnGUI ()
	{
		GUI.skin = style;
		
		// Centres a 300-pixel-wide element. On a screen 1024 pixels wide, xVal is 512 - 150 = 362.
		int xVal = Screen.width/2 - (150);
		int yVal =  Screen.height/2 - (25);
		
		if (GUI.Button (new Rect (xVal,Screen.height - 100,300,50), "Start New Game"))
		{
			Application.LoadLevel(0);
		}
		
		if (GUI.Button (new Rect (xVal - 300,yVal-150,300,50), "Highscores"))
		{
			allVisible = true;
			ownVisible = false;
		}
		
		if (GUI.Button (new Rect (xVal + 300,yVal-150,300,50), "My Scores"))
		{
			allVisible = false;
			ownVisible = true;
		}
		
		if (allVisible)
		{
			// The counters restart on each OnGUI call because the whole table is redrawn every
			// time.
			count = 0;
			rank = 0;
			
			GUI.Label (new Rect (xVal,yVal-100,100,50),"Rank");
			GUI.Label (new Rect (xVal+100,yVal-100,150,50),"Name");
			GUI.Label (new Rect (xVal+250,yVal-100,100,50),"Score");
			
			System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.allPlayers);
			while (enumerator.MoveNext())
			{
				System.Object item = enumerator.Current;
				// Rows sit 20 pixels apart below the header. The third row (count 2) is drawn at
				// yVal - 50 + 40 and shows rank 3.
				rank = count+1; GUI.Label(new Rect(xVal,yVal-50+count*20,100,20), rank.ToString());
				// Element 1 of each row is drawn as the name and element 2 as the score.
				UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUI),"Label", new object[]{new Rect(xVal+100,yVal-50+count*20,150,20), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(item, string.Empty, new System.Object[] {1})}, typeof(UnityEngine.MonoBehaviour));
				UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUI),"Label", new object[]{new Rect(xVal+250,yVal-50+count*20,100,20), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(item, string.Empty, new System.Object[] {2})}, typeof(UnityEngine.MonoBehaviour));
				count++;
			}
		}
		
		if (ownVisible)
		{
			// ownScores is null only when getData found no saved player name.
			if (ownScores != null)
			{
				// A first row of length 1 is the "empty" marker from GetOwnData, so only longer
				// rows are drawn as a table.
				if (global::Boo.Lang.Runtime.RuntimeServices.ToBool(global::Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_GreaterThan", UnityScript.Lang.UnityRuntimeServices.GetProperty(ownScores[0], "length"), 1)))
				{
					count = 0;
					rank = 0;
					
					GUI.Label (new Rect (xVal,yVal-100,100,50),"Rank");
					GUI.Label (new Rect (xVal+100,yVal-100,150,50),"Name");
					GUI.Label (new Rect (xVal+250,yVal-100,100,50),"Score");
					
					System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.ownScores);
					while (enumerator.MoveNext())
					{
						System.Object item = enumerator.Current;
						rank = count+1; GUI.Label(new Rect(xVal,yVal-50+count*20,100,20), rank.ToString());
						UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUI),"Label", new object[]{new Rect(xVal+100,yVal-50+count*20,150,20), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(item, string.Empty, new System.Object[] {1})}, typeof(UnityEngine.MonoBehaviour));
						UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityEngine.GUI),"Label", new object[]{new Rect(xVal+250,yVal-50+count*20,100,20), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(item, string.Empty, new System.Object[] {2})}, typeof(UnityEngine.MonoBehaviour));
						count++;
					}
				}
				else
				{
					GUI.Label (new Rect (xVal,yVal,300,25), "No previous records were found");
				}
			}
			else
			{
				GUI.Label (new Rect (xVal,yVal,300,25), "Start a new game and save your score.");
			}
		}
		
	}
	
	public virtual void getData ()
	{
		this.allPlayers = this.myDB.GetData();
		
		// GetString returns an empty string for an unset key, so a length of 0 means no name was
		// saved.
		string playerName = PlayerPrefs.GetString("Player Name");
		
		if (playerName.Length > 0)
		{
			ownScores = this.myDB.GetOwnData(playerName);
		}
		else
		{
			this.ownScores = null;
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
