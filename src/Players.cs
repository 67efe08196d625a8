/*
 * A serializable record of the player's name, score, health and lives, built from raw values, from
 * level-one defaults or from saved PlayerPrefs keys, and written back to PlayerPrefs.
 */
using UnityEngine;

// Use this class to model the player
[System.Serializable]
public class Players{
	
	public string player_name;
	public int score;//score
	public int health;
	public int life;//life
	
	//constructor used to reinitilise the fields
	public Players(object _name, object _score, object _health,  object _life){
		player_name = (string)_name;
		// Each number goes through ToString and int.Parse, so a non-numeric value throws a
		// FormatException.
		score = int.Parse(_score.ToString ());
		health = int.Parse(_health.ToString ());
		life = int.Parse(_life.ToString ());
	}
	
	//constructor used to reinitilise the fields
	public Players(object _currentlevel){
		// Matches only a boxed int 1, so level one starts at score 0, 3 lives and 100 health; any
		// other value loads the saved keys.
		if(object.Equals(_currentlevel, 1)){//load defaults
			player_name = PlayerPrefs.GetString("Player Name");
			score = 0;
			life = 3;
			health = 100;
		} else {//load from file
			//loading the player's details
			player_name = PlayerPrefs.GetString("Player Name");
			score = PlayerPrefs.GetInt("Player Score");
			life = PlayerPrefs.GetInt("Player Lives");
			health = PlayerPrefs.GetInt("Player Health");
		}
	}
	
	// default contructor
	public Players(){
	}
	
	// save player details to current pc storage
	public virtual void  SavePlayerDetails (){
		// The name is not written here; both load paths read it from the Player Name key.
		PlayerPrefs.SetInt("Player Score", score);
		PlayerPrefs.SetInt("Player Lives", life);
		PlayerPrefs.SetInt("Player Health", health);
	}
}
