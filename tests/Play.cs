// Drives the example's scenes as its console does, and reads the result off the scene.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string Run(params string[] commands)
	{
		string screen = null;
		foreach (string command in commands)
			screen = Game.Run(command);
		return screen;
	}

	public static string NewName() => "t" + Guid.NewGuid().ToString("N").Substring(0, 12);

	// From the menu into level 1, past its countdown; a quiet level sends no enemies.
	public static void Level(string name, bool quiet)
	{
		Game.Begin();
		Run("type " + name, "click START");
		if (quiet)
			Generator.enemyAmount = 0;
		Run("wait 4.1");
	}

	// Keeps the ship where it is, out of gravity's way.
	public static void Hover(float x, float y)
	{
		Player.rigidbody.useGravity = false;
		Player.rigidbody.velocity = new Vector3(0, 0, 0);
		Player.transform.position = new Vector3(x, y, 5);
	}

	// One pooled connection: each call has to give it back for the next one to run.
	public static DBClass OnePooledConnection()
	{
		var db = new DBClass();
		db.connectionString += ";Max Pool Size=1;Connection Timeout=1";
		return db;
	}

	public static PlayerController Player => (PlayerController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController));
	public static EnemyGenerator Generator => (EnemyGenerator)GameObject.FindGameObjectWithTag("MainCamera").GetComponent(typeof(EnemyGenerator));
	public static Rigidbody EnemyBullet => ((EnemyController)Generator.EnemyCreator.GetComponent(typeof(EnemyController))).enemyBullet;
	public static int Kills => (int)typeof(PlayerController).GetField("enemiesKilled", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Player);
	public static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

	public static GameObject Place(UnityEngine.Object prefab, float x, float y)
	{
		UnityEngine.Object copy = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 5), Quaternion.identity);
		return copy as GameObject ?? ((Component)copy).gameObject;
	}
}
