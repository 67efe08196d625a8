// One test a job of the game, played through the example's scenes.
using System;
using System.Linq;
using MySql.Data.MySqlClient;
using UnityEngine;
using UnityScript.Lang;
using Xunit;
using static Play;

/// <summary>
/// Every fact starts its own game, since the engine, PlayerPrefs and GUI keep their state in static
/// fields.
/// </summary>
public class Jobs
{
	// A score above any that an earlier run saved, so that it shows among the highscores.
	public static int Top() => (int)((DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - 1_700_000_000_000) / 100);

	[Fact]
	public void MenuStartKeepsTheNameAndLoadsLevelOne()
	{
		Game.Begin();
		// The typing fills the menu's name field on one frame, and the click presses START on the
		// next.
		Run("type Ace", "click START");
		Assert.Equal("Ace", PlayerPrefs.GetString("Player Name"));
		Assert.Equal(1, Player.currentLevel);
	}

	[Fact]
	public void ViewScoresWithNoNameAsksForAGame()
	{
		Game.Begin();
		Run("click View Scores");
		Assert.Contains("Start a new game and save your score.", Run("click My Scores"));
	}

	[Fact]
	public void LevelStartsWithHudAndCountdown()
	{
		Game.Begin();
		// wait 0.02 is a single frame. The screen lists that frame's labels in the order they were
		// drawn.
		string screen = Run("type Ace", "click START", "wait 0.02");
		Assert.Equal(new[] { "Game starts in: 3", "Player: Ace", "Score: 0", "Life: 3", "Health: 100" }, GUI.screen);
		Assert.False(Player.enablePlayer);
		// 50 frames later the countdown reads one lower; after 100 more it is gone and the ship
		// can move.
		Assert.Contains("Game starts in: 2", Run("wait 1"));
		Assert.DoesNotContain("Game starts in", Run("wait 2"));
		Assert.True(Player.enablePlayer);
	}

	[Fact]
	public void EnemiesComeInWavesAtDistinctPlacesUntilTheLimit()
	{
		Game.Begin();
		// 4.04 s is 202 frames. Level 1 has an amount of 2, so two enemies stand on y -9.
		Run("type Ace", "click START", "wait 4.04");
		Assert.Equal(2, Tagged("Enemy").Length);
		foreach (GameObject enemy in Tagged("Enemy"))
		{
			Assert.Equal(-9, enemy.transform.position.y);
			Assert.Equal(Math.Round(enemy.transform.position.x), enemy.transform.position.x);
			// The camera is 20 × 1024 / 768 ≈ 26.7 units wide, so ±13.3 keeps each spawn in view.
			Assert.InRange(enemy.transform.position.x, -13.3f, 13.3f);
		}
		Run("wait 5");
		// The level's limit is 3 × 2 = 6: four enemies after the next five seconds, and six after
		// ten more, each at its own place.
		Assert.Equal(4, Generator.enemyCount);
		Run("wait 10");
		Assert.Equal(6, Generator.enemyCount);
		Assert.Equal(6, Generator.positionTracker.Distinct().Count());
	}

	[Fact]
	public void EnemiesDriftFaceTheShipAndFireWhileItFlies()
	{
		Level(NewName(), false);
		Hover(0, 9);
		Run("wait 1.5");
		GameObject[] enemies = Tagged("Enemy");
		Assert.Equal(2, enemies.Length);
		foreach (GameObject enemy in enemies)
		{
			Vector3 toShip = Player.transform.position - enemy.transform.position;
			Vector3 facing = enemy.transform.rotation * Vector3.forward;
			// The dot product of the facing and the way to the ship must exceed 0.99 of the
			// distance, so each enemy faces within about 8 degrees of the ship.
			Assert.True(facing.x * toShip.x + facing.y * toShip.y + facing.z * toShip.z > 0.99f * MathF.Sqrt(toShip.x * toShip.x + toShip.y * toShip.y + toShip.z * toShip.z));
			Assert.NotEqual((-9f, 5f), (enemy.transform.position.y, enemy.transform.position.z));
		}
		// One bullet per enemy within 1.5 s. Once the player is disabled and those bullets are
		// gone, 3.1 s, past the interval of 3, brings no new ones.
		Assert.Equal(2, Tagged("EnemyBullet").Length);
		Player.disablePlayer();
		foreach (GameObject bullet in Tagged("EnemyBullet"))
			UnityEngine.Object.Destroy(bullet);
		Run("wait 3.1");
		Assert.Empty(Tagged("EnemyBullet"));
	}

	[Fact]
	public void ShipTurnsThrustsAndFalls()
	{
		Level(NewName(), true);
		// Gravity has pulled the ship down from its start at y 7.
		Assert.True(Player.transform.position.y < 6);
		Hover(0, 0);
		Run("hold RightArrow 0.2");
		// Ten frames of RightArrow leave the heading at 320 degrees, 40 clockwise.
		Assert.Equal(320, Player.transform.eulerAngles.z, 2);
		Run("hold LeftArrow 0.1", "hold UpArrow 0.5");
		// Five frames of LeftArrow bring it back to 340, and 0.5 s of thrust carries the ship 5
		// units along up turned 20 degrees clockwise.
		Assert.Equal(5 * MathF.Sin(20 * MathF.PI / 180), Player.transform.position.x, 2);
		Assert.Equal(5 * MathF.Cos(20 * MathF.PI / 180), Player.transform.position.y, 2);
		// The moving texture shows while thrust is held, and the steady one returns one frame
		// after release.
		Assert.Same(Player.spaceShipMoving, Player.playerObject.renderer.material.mainTexture);
		Run("wait 0.02");
		Assert.Same(Player.spaceShipSteady, Player.playerObject.renderer.material.mainTexture);
	}

	[Fact]
	public void LasersScoreOnEnemiesAndBulletsAndLeaveWithTheView()
	{
		Level(NewName(), true);
		Hover(0, 0);
		Run("press Space");
		// In 0.2 s a laser at 15 units a second covers 3 units, past an enemy placed 1.5 up. An
		// enemy is worth 10 points and a bullet 1.
		Place(Generator.EnemyCreator, 0, 1.5f);
		Run("wait 0.2");
		Assert.Equal(10, Player.score);
		Assert.Equal(1, Kills);
		Assert.Empty(Tagged("Enemy"));
		Assert.Empty(Tagged("Lazer"));
		Run("press Space");
		Place(EnemyBullet, 0, 1.5f);
		Run("wait 0.2");
		Assert.Equal(11, Player.score);
		Assert.Empty(Tagged("EnemyBullet"));
		Assert.Empty(Tagged("Lazer"));
		// Alone, a laser covers 15 units in a second and leaves the camera's 10-unit half-height,
		// which destroys it.
		Run("press Space", "wait 1");
		Assert.Empty(Tagged("Lazer"));
		GameObject straying = Place(EnemyBullet, 5, 5);
		Run("wait 0.02");
		// x 30 is past the camera's half-width of about 13.3. The bullet was seen the frame
		// before, so it becomes invisible and goes.
		straying.transform.position = new Vector3(30, 5, 5);
		Run("wait 0.02");
		Assert.Empty(Tagged("EnemyBullet"));
	}

	[Fact]
	public void BulletsCostHealthAndTheLastOneALife()
	{
		Level(NewName(), true);
		Hover(0, 0);
		Place(EnemyBullet, 0, 0);
		Run("wait 0.02");
		// One bullet costs 10 health. At 10 health the next costs a life instead, refills health
		// to 100 and puts the ship back at its start of 0, 7.
		Assert.Equal(90, Player.health);
		Assert.Empty(Tagged("EnemyBullet"));
		Player.health = 10;
		Place(EnemyBullet, 0, 0);
		string screen = Run("wait 0.02");
		Assert.Contains("DEAD ! 2 lifes remaining", screen);
		Assert.Contains("Game continues in: 3", screen);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.Equal((2, 100), (Player.life, Player.health));
		Assert.Equal((0f, 7f), (Player.transform.position.x, Player.transform.position.y));
		Assert.False(Player.enablePlayer);
		Run("wait 3");
		Assert.True(Player.enablePlayer);
	}

	[Fact]
	public void MinesComeOnTime()
	{
		Game.Begin();
		Run("type Ace", "click START");
		Generator.enemyAmount = 0;
		Run("wait 3.1");
		Hover(0, 9);
		Run("wait 7");
		Assert.Equal(new[] { -5f, 0f }, Tagged("Mine").Select(m => m.transform.position.y).OrderBy(y => y));
		Assert.Contains(Tagged("Mine"), m => m.transform.position.x == 0 && m.transform.position.y == 0);
		Run("wait 10");
		Assert.Equal(new[] { -7f, -5f, 0f }, Tagged("Mine").Select(m => m.transform.position.y).OrderBy(y => y));
		Assert.InRange(Tagged("Life").Single().transform.position.y, 7.5f, 8);
	}

	[Fact]
	public void ExtraLifeFallsFlashesAndGivesALife()
	{
		Level(NewName(), true);
		Hover(0, 0);
		GameObject extra = Place(Player.extralife, 5, 5);
		var skins = ((ExtraLifeController)extra.GetComponent(typeof(ExtraLifeController))).skins;
		Run("wait 0.02");
		Assert.Same(skins[1], extra.renderer.material.mainTexture);
		Assert.True(extra.transform.position.y < 5);
		Run("wait 1");
		Assert.Same(skins[0], extra.renderer.material.mainTexture);
		extra.transform.position = new Vector3(0, 0, 5);
		Run("wait 0.02");
		// The extra life lifts the count from 3 to 4.
		Assert.Equal(4, Player.life);
		Assert.Empty(Tagged("Life"));
		// At y -10.2 a 1-unit box spans -10.7 to -9.7 and so overlaps the floor's -11.5 to -10.5.
		// Touching the floor removes the extra life.
		Place(Player.extralife, 5, -10.2f);
		Run("wait 0.02");
		Assert.Empty(Tagged("Life"));
	}

	[Fact]
	public void PortalTakesTheShipToTheNextLevel()
	{
		Level(NewName(), true);
		Hover(0, 0);
		Player.incrementScore(30);
		Player.DeductHealth();
		// Killing as many enemies as the limit opens the portal, which stands on y -9 the frame
		// after.
		for (int i = 0; i < Generator.limit; i++)
			Player.EnemyKilled();
		Run("wait 0.02");
		Assert.Equal(-9, GameObject.Find("Portal(Clone)").transform.position.y);
		Player.transform.position = new Vector3(0, -9, 5);
		Assert.Contains("[Start Level 2]", Run("wait 0.02"));
		Assert.False(Player.enablePlayer);
		Run("click Start Level 2", "wait 0.02");
		// Level 2 starts with the score, the health after one hit and the lives carried over: 30,
		// 90 and 3.
		Assert.Equal((2, 30, 90, 3), (Player.currentLevel, Player.score, Player.health, Player.life));
	}

	[Fact]
	public void LastPortalCompletesTheGameAndSavesTheScore()
	{
		string name = NewName();
		int top = Top();
		Level(name, true);
		new Players(name, top, 100, 3).SavePlayerDetails();
		// Loading scene 4 directly makes this the last level, so its portal completes the game.
		Engine.Load(4);
		Generator.enemyAmount = 0;
		Run("wait 4.1");
		Hover(0, 0);
		for (int i = 0; i < Generator.limit; i++)
			Player.EnemyKilled();
		Run("wait 0.02");
		Player.transform.position = new Vector3(0, -9, 5);
		string screen = Run("wait 0.02");
		Assert.Contains("Game Completed !", screen);
		Assert.Contains("[Continue]", screen);
		Run("click Save Score", "wait 0.02");
		Assert.Contains(name + "\n" + top, string.Join("\n", GUI.screen));
	}

	[Fact]
	public void GameOverSavesTheScore()
	{
		string name = NewName();
		int top = Top();
		Level(name, true);
		Hover(0, 0);
		Player.incrementScore(top);
		Player.life = 1;
		// The ship at y -10.2 touches the floor in the same way, which takes the last life.
		Player.transform.position = new Vector3(0, -10.2f, 5);
		string screen = Run("wait 0.02");
		Assert.Contains("GAME OVER", screen);
		Assert.Contains("[Continue]", screen);
		Run("click Save Score", "wait 0.02");
		Assert.Contains(name + "\n" + top, string.Join("\n", GUI.screen));
		Assert.Contains("1\n" + name + "\n" + top, Run("click My Scores"));
	}

	[Fact]
	public void SaveKeepsTheGameInTheDatabase()
	{
		string name = NewName();
		Level(name, true);
		Hover(3.6f, -2.4f);
		Player.incrementScore(20);
		Player.DeductHealth();
		Player.EnemyKilled();
		Run("hold LeftArrow 0.1");
		Assert.Contains("Game Saved", Run("press S"));
		var row = (UnityScript.Lang.Array)new DBClass().LoadGame(name);
		// After its first column the row matches SaveGame's arguments in order. The ship at 3.6,
		// -2.4 is kept as 3, -2 with z 5, and 0.1 s of LeftArrow as an angle of 20.
		Assert.Equal(new object[] { name, "20", "90", "3", "1", "1", "0", "3", "-2", "5", "0", "0", "20" }, row.Cast<object>().Skip(1));
		var db = OnePooledConnection();
		// Saving again under the same name replaces the row. Its score, at index 2 after the first
		// column and the name, reads 30.
		db.SaveGame(name, 30, 90, 3, 1, 1, 0, 3, -2, 5, 0, 0, 20);
		Assert.Equal("30", ((UnityScript.Lang.Array)db.LoadGame(name))[2]);
	}

	[Fact]
	public void LoadTakesTheShipBackToTheSavedGame()
	{
		Level(NewName(), false);
		Hover(4, 6);
		Player.incrementScore(10);
		Player.EnemyKilled();
		Run("press S");
		Player.incrementScore(50);
		Hover(0, 0);
		Run("press L");
		Generator.limit = 5;
		Assert.Contains("Game Loaded", Run("wait 0.02"));
		Assert.Equal((4f, 6f), (Player.transform.position.x, Player.transform.position.y));
		// The load restores the saved score of 10, not the 60 reached after saving, and the
		// position saved at 4, 6.
		Assert.Equal((10, 100, 3, 1), (Player.score, Player.health, Player.life, Kills));
		Run("wait 4.1");
		Assert.Single(Tagged("Enemy"));
		Run("wait 2");
		Assert.Equal(4, Generator.enemyCount);
		// A limit that the batches do not divide stops the last batch at it.
		Run("wait 5");
		Assert.Equal(5, Generator.enemyCount);
	}

	[Fact]
	public void ScoresScreenListsTheTopTenAndThePlayersOwn()
	{
		Level(NewName(), true);
		Player.life = 1;
		Player.transform.position = new Vector3(0, -10.2f, 5);
		string screen = Run("wait 0.02", "click Continue", "wait 0.02");
		var expected = new System.Collections.Generic.List<string> { "Rank", "Name", "Score" };
		// The expected list comes from the same players table, read with the connection string in
		// FIGHTERDB_CONNECTION.
		using (var connection = new MySqlConnection(Environment.GetEnvironmentVariable("FIGHTERDB_CONNECTION")))
		{
			connection.Open();
			var reader = new MySqlCommand("select * from players order by player_score desc LIMIT 10", connection).ExecuteReader();
			while (reader.Read())
				expected.AddRange(new[] { (expected.Count / 3).ToString(), reader["player_name"].ToString(), reader["player_score"].ToString() });
		}
		// The first three labels are skipped before the header.
		Assert.Equal(expected, GUI.screen.Skip(3));
		Assert.Contains("No previous records were found", Run("click My Scores"));
		Assert.Contains("<Enter name>", Run("click Start New Game", "wait 0.02"));
	}

	[Fact]
	public void BossSweepsRightWhileSpinning()
	{
		Game.Begin();
		Engine.Load(4);
		Run("wait 0.02");
		GameObject boss = GameObject.Find("Boss");
		Assert.Equal(10, ((BossController)boss.GetComponent(typeof(BossController))).speedX);
		// One frame at speedX 10 moves the boss 0.2 to the right, and z at 356 is a 4-degree turn
		// below zero.
		Assert.Equal(0.2f, boss.transform.position.x, 4);
		Assert.Equal(356, boss.transform.eulerAngles.z, 2);
	}
}
