/*
 * Reads and writes game data in a MySQL database. InsertInfo and SaveGame add rows to the players
 * and saved_game tables, and the GetData, GetOwnData and LoadGame delegates, bound in the
 * constructor to the do_ methods, read them back. Each method opens its own connection from
 * connectionString inside a using block. The read methods share the mysqlCommand, mysqlDataReader,
 * playerDetails and allPlayers fields. Every exception is caught and logged with Debug.Log, so
 * callers get fewer rows or a fallback value instead of an error.
 */
using UnityEngine;
using MySql.Data.MySqlClient;
using UnityScript.Lang;

[System.Serializable]
public class DBClass
{
	/// <summary>
	/// Starts as the default server settings and is replaced by the FIGHTERDB_CONNECTION
	/// environment variable when that variable is set.
	/// </summary>
	public  string connectionString;
	/// <summary>
	/// Both fields are untyped because the read loops reach the reader by the field name
	/// mysqlDataReader. Each read call overwrites both fields.
	/// </summary>
	public  object mysqlCommand;
	public  object mysqlDataReader;
	public  object connetion;
	/// <summary>
	/// Holds the row being built by the read loops. It is replaced with a fresh Array after each
	/// row is stored.
	/// </summary>
	public  Array playerDetails;
	/// <summary>
	/// Holds the result of the latest GetData or GetOwnData call. Each of those calls starts it
	/// over as an empty Array.
	/// </summary>
	public  Array allPlayers;
	
	/// <summary>
	/// Callers use these as myDB.GetData(), GetOwnData(name) and LoadGame(name). The constructor
	/// binds each one to its do_ method.
	/// </summary>
	public CompilerGenerated.PlayerListCallable GetData;
	public CompilerGenerated.PlayerScoresCallable GetOwnData;
	public CompilerGenerated.SavedGameCallable LoadGame;
	
	public DBClass()
	{
		connectionString = "Server=gamedb.example;Database=fighterdb;UserID=<DB_USER>;password=<DB_PASSWORD>;Pooling=true;";
		// The ?? operator keeps the default when the environment variable is unset, so an
		// environment value always wins when present.
		connectionString = System.Environment.GetEnvironmentVariable("FIGHTERDB_CONNECTION") ?? connectionString;
		playerDetails = new Array();
		allPlayers = new Array();
		GetData = new CompilerGenerated.PlayerListCallable(do_GetData);
		GetOwnData = new CompilerGenerated.PlayerScoresCallable(do_GetOwnData);
		LoadGame = new CompilerGenerated.SavedGameCallable(do_LoadGame);
	}
	
	/// <summary>
	/// Adds one players row with the given name and score. On any failure the exception is logged,
	/// and the caller gets no signal.
	/// </summary>
	public virtual void  InsertInfo (object playername, object score)
	{
		try
		{
			using global::MySql.Data.MySqlClient.MySqlConnection mysqlConnection = new global::MySql.Data.MySqlClient.MySqlConnection(connectionString);
			mysqlConnection.Open();
			
			// The ?name placeholders are filled through Parameters.AddWithValue, so the values are
			// never spliced into the SQL text.
			System.String sqlQuery = "insert into players(player_name,player_score) values(?playername, ?playerscore)";
			global::MySql.Data.MySqlClient.MySqlCommand insertCmd = new global::MySql.Data.MySqlClient.MySqlCommand(sqlQuery, mysqlConnection);
			
			insertCmd.Parameters.AddWithValue("?playername", playername);
			insertCmd.Parameters.AddWithValue("?playerscore", score);
			insertCmd.ExecuteNonQuery();
		}
		catch (System.Exception e)
		{
			Debug.Log(e.ToString());
		}
	}
	
	/// <summary>
	/// Stores a snapshot of play state as a new saved_game row. Earlier saves stay in the table,
	/// and do_LoadGame picks the row with the largest sysref.
	/// </summary>
	public virtual void  SaveGame (object playerName, object score, object health, object life, object currentLevel, object enemiesKilled, object spawnedCount, object posx, object posy, object posz, object rotx, object roty, object rotz)
	{
		try
		{
			using global::MySql.Data.MySqlClient.MySqlConnection mysqlConnection = new global::MySql.Data.MySqlClient.MySqlConnection(connectionString);
			mysqlConnection.Open();
			
			System.String sqlQuery = "insert into saved_game(player_name,player_score,player_health,player_life,current_level,enemies_killed,spawned_count,posx,posy,posz,rotx,roty,rotz) values(?playername, ?playerscore, ?playerhealth, ?playerlife, ?currentlevel, ?enemieskilled, ?spawnedcount, ?posx, ?posy, ?posz, ?rotx, ?roty, ?rotz)";
			global::MySql.Data.MySqlClient.MySqlCommand insertCmd = new global::MySql.Data.MySqlClient.MySqlCommand(sqlQuery, mysqlConnection);
			
			insertCmd.Parameters.AddWithValue("?playername", playerName);
			// Every value after the name goes through UnityScript's parseInt, so score, stats,
			// positions and rotations are all stored as integers and fractional parts are not
			// kept.
			insertCmd.Parameters.AddWithValue("?playerscore", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{score}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?playerhealth", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{health}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?playerlife", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{life}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?currentlevel", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{currentLevel}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?enemieskilled", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{enemiesKilled}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?spawnedcount", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{spawnedCount}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?posx", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{posx}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?posy", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{posy}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?posz", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{posz}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?rotx", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{rotx}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?roty", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{roty}, typeof(UnityEngine.MonoBehaviour)));
			insertCmd.Parameters.AddWithValue("?rotz", UnityScript.Lang.UnityRuntimeServices.Invoke(typeof(UnityScript.Lang.UnityBuiltins), "parseInt", new object[]{rotz}, typeof(UnityEngine.MonoBehaviour)));
			
			insertCmd.ExecuteNonQuery();			
		}
		catch (System.Exception z)
		{
			Debug.Log(z.ToString());
		}
	}
	
	/// <summary>
	/// Returns up to ten players rows, ordered from the highest score down. If the query fails
	/// partway, it returns whatever rows were read before the failure, which may be none.
	/// </summary>
	internal Array do_GetData()
	{
		// Resetting first means rows from an earlier call are never returned again.
		allPlayers = new Array();
		
		try
		{
			using global::MySql.Data.MySqlClient.MySqlConnection mysqlConnection = new global::MySql.Data.MySqlClient.MySqlConnection(connectionString);
			// The command is kept in a field so that ExecuteReader can be invoked on it
			// late-bound.
			mysqlCommand = new global::MySql.Data.MySqlClient.MySqlCommand("select * from players order by player_score desc LIMIT 10", mysqlConnection);
			
			mysqlConnection.Open();
			mysqlDataReader = UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlCommand, "ExecuteReader", new object[]{}, typeof(UnityEngine.MonoBehaviour));
			// Read is invoked late-bound. A result that is not a bool counts as false and ends the
			// loop.
			while ((UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlDataReader, "Read", new object[]{}, typeof(UnityEngine.MonoBehaviour)) as System.Boolean? ?? false))
			{
				// Columns are looked up by name on the reader held in the mysqlDataReader field,
				// and each value is turned into a string: sysref, then player_name and
				// player_score.
				playerDetails.Add(global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"sysref"}).ToString(), new object[]{global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_name"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_score"}).ToString()});
				allPlayers.Add(playerDetails);
				// A new Array for each row keeps the stored rows separate. Reusing playerDetails
				// would make every entry in allPlayers the same object.
				playerDetails = new Array();
			}
			
			// The using block also disposes the connection if the loop throws before this line is
			// reached.
			mysqlConnection.Close();
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
		
		return allPlayers;
	}
	
	/// <summary>
	/// Works like do_GetData, but only returns rows whose player_name matches the parameter, at
	/// most ten, best score first.
	/// </summary>
	internal Array do_GetOwnData(object playerName)
	{
		allPlayers = new Array();
		
		try
		{
			using global::MySql.Data.MySqlClient.MySqlConnection mysqlConnection = new global::MySql.Data.MySqlClient.MySqlConnection(connectionString);
			global::MySql.Data.MySqlClient.MySqlCommand selectCmd = new global::MySql.Data.MySqlClient.MySqlCommand("select * from players where player_name = ?playername order by player_score DESC LIMIT 10", mysqlConnection);
			selectCmd.Parameters.AddWithValue("?playername", playerName);
			mysqlCommand = selectCmd;
			mysqlConnection.Open();
			mysqlDataReader = UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlCommand, "ExecuteReader", new object[]{}, typeof(UnityEngine.MonoBehaviour));
			while ((UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlDataReader, "Read", new object[]{}, typeof(UnityEngine.MonoBehaviour)) as System.Boolean? ?? false))
			{
				playerDetails.Add(global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"sysref"}).ToString(), new object[]{global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_name"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_score"}).ToString()});
				allPlayers.Add(playerDetails);
				playerDetails = new Array();
			}
			
			mysqlConnection.Close();
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
		
		// When no rows were read, the method returns one row that holds only "empty". For an
		// unknown name the result is [["empty"]], and EndScript treats a first row of length 1 as
		// having no records.
		if (allPlayers.length > 0)
		{
			return allPlayers;
		}
		else
		{
			playerDetails = new Array();
			playerDetails.Add("empty");
			allPlayers.Add(playerDetails);
			return allPlayers;
		}
	}
	
	/// <summary>
	/// Returns the saved_game row with the largest sysref for the name, as an Array of its fourteen
	/// columns converted to strings. It returns the string "empty" when nothing is found or the
	/// query fails, so callers must check for that before indexing.
	/// </summary>
	[global::Boo.Lang.DuckTyped()]
	internal object do_LoadGame(object playerName)
	{
		Array fetchDetails = new Array();
		Array gameDetails = new Array();
		
		try
		{
			using global::MySql.Data.MySqlClient.MySqlConnection mysqlConnection = new global::MySql.Data.MySqlClient.MySqlConnection(connectionString);
			// DESC with LIMIT 1 keeps only the row with the largest sysref.
			global::MySql.Data.MySqlClient.MySqlCommand selectCmd = new global::MySql.Data.MySqlClient.MySqlCommand("select * from saved_game where player_name = ?playername order by sysref DESC LIMIT 1", mysqlConnection);
			selectCmd.Parameters.AddWithValue("?playername", playerName);
			mysqlCommand = selectCmd;
			mysqlConnection.Open();
			mysqlDataReader = UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlCommand, "ExecuteReader", new object[]{}, typeof(UnityEngine.MonoBehaviour));
			while ((UnityScript.Lang.UnityRuntimeServices.Invoke(mysqlDataReader, "Read", new object[]{}, typeof(UnityEngine.MonoBehaviour)) as System.Boolean? ?? false))
			{
				gameDetails.Add(global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"sysref"}).ToString(), new object[]{global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_name"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_score"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_health"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"player_life"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"current_level"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"enemies_killed"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"spawned_count"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"posx"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"posy"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"posz"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"rotx"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"roty"}).ToString(), global::Boo.Lang.Runtime.RuntimeServices.GetSlice(this,"mysqlDataReader", new System.Object[] {"rotz"}).ToString()});
				fetchDetails.Add(gameDetails);
				gameDetails = new Array();
			}
			
			mysqlConnection.Close();
		}
		catch (System.Exception e)
		{
			Debug.Log(e);
		}
		
		if (fetchDetails.length > 0)
		{
			// LIMIT 1 means fetchDetails holds at most one row, so index 0 is that row's column
			// Array.
			return fetchDetails[0];
		}
		else
		{
			return "empty";
		}
	}
	
}
