// The rules, branches and error paths that the jobs rest on.
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;
using Array = UnityScript.Lang.Array;

public class Rules
{
	[Fact]
	public void ScoresAreSavedAndReadBackHighestFirst()
	{
		string name = NewName();
		int top = Jobs.Top();
		// Every insert and read below shares one pooled connection with a one-second timeout, so a
		// call that kept its connection would stall the next one.
		var db = OnePooledConnection();
		// The lower score goes in first, so getting the higher one back first shows the rows are
		// sorted by score, not by insertion order.
		db.InsertInfo(name, top - 5);
		db.InsertInfo(name, top);
		Array own = db.GetOwnData(name);
		// GetRange(1, 2) skips the first cell of each row and compares the name and score, both as
		// strings.
		Assert.Equal(new object[] { name, top.ToString() }, ((Array)own[0]).GetRange(1, 2).ToArray());
		Assert.Equal(new object[] { name, (top - 5).ToString() }, ((Array)own[1]).GetRange(1, 2).ToArray());
		int[] all = db.GetData().Cast<Array>().Select(row => int.Parse((string)row[2])).ToArray();
		Assert.Equal(all.OrderByDescending(score => score), all);
		Assert.True(all[0] >= top);
		// A name with no rows still yields one row, whose first cell is "empty".
		Assert.Equal("empty", ((Array)db.GetOwnData(NewName())[0])[0]);
	}

	[Fact]
	public void NameLeftAsItWasOrTooShortBecomesAnon()
	{
		// "wait 0.02" leaves the name as it was and "type A" gives a one-letter name; both must be
		// saved as "Anon".
		foreach (string typing in new[] { "wait 0.02", "type A" })
		{
			Game.Begin();
			Run(typing, "click START");
			Assert.Equal("Anon", PlayerPrefs.GetString("Player Name"));
		}
	}

	[Fact]
	public void LoadWithNoSavedGameSaysSo()
	{
		Level(NewName(), true);
		Assert.Contains("No saving records were found", Run("press L"));
		Assert.Equal(1, Player.currentLevel);
	}

	[Fact]
	public void LevelOneStartsAfreshAndLaterLevelsCarryOn()
	{
		Game.Begin();
		// Score 40, health 70 and life 2 are saved; level 1 must ignore them and start at 0, 100
		// and 3, while level 3 loads them.
		new Players("Ace", 40, 70, 2).SavePlayerDetails();
		Engine.Load(1);
		Run("wait 0.02");
		Assert.Equal((0, 100, 3), (Player.score, Player.health, Player.life));
		Engine.Load(3);
		Run("wait 0.02");
		Assert.Equal((40, 70, 2), (Player.score, Player.health, Player.life));
	}

	[Fact]
	public void ShipRunningIntoAnEnemyOrTheFloorRespawns()
	{
		Level(NewName(), true);
		// The ship hovers on the spot where the enemy is placed, so they touch on the next frame.
		Hover(3, 0);
		Place(Generator.EnemyCreator, 3, 0);
		Run("wait 0.02");
		Assert.Empty(Tagged("Enemy"));
		Assert.Equal(1, Kills);
		Assert.Equal((2, 0f, 7f), (Player.life, Player.transform.position.x, Player.transform.position.y));
		// As after the mine hit below, this waits until the ship is enabled again before the floor
		// test.
		Run("wait 3");
		Player.transform.position = new Vector3(3, -10.2f, 5);
		Run("wait 0.02");
		Assert.Equal((1, 0f, 7f), (Player.life, Player.transform.position.x, Player.transform.position.y));
	}

	[Fact]
	public void MinesMeetLasersEnemiesTheShipAndTheFloor()
	{
		Level(NewName(), true);
		Hover(0, -3);
		GameObject mine = Place(Player.mine, 0, 0);
		// The first shot hits the mine above the ship, so no laser is left and the mine is pushed
		// down.
		Run("press Space", "wait 0.5");
		Assert.Empty(Tagged("Lazer"));
		float pushed = mine.rigidbody.velocity.y;
		Assert.True(pushed < 0);
		// A second shot now misses the pushed mine, so the laser is still in flight and the mine's
		// speed is unchanged.
		Run("press Space", "wait 0.3");
		Assert.Single(Tagged("Lazer"));
		Assert.Equal(pushed, mine.rigidbody.velocity.y);
		mine.transform.position = new Vector3(0, -10.2f, 5);
		Run("wait 0.02");
		Assert.DoesNotContain(mine, Tagged("Mine"));

		Place(Player.mine, 5, 0);
		Place(Generator.EnemyCreator, 5, 0);
		Run("wait 0.02");
		// A mine meeting an enemy removes both and gives 10 points and one kill.
		Assert.Equal((10, 1), (Player.score, Kills));
		Assert.Empty(Tagged("Mine"));
		Assert.Empty(Tagged("Enemy"));

		Place(Player.mine, 0, -3);
		Run("wait 0.02");
		Assert.Equal((2, 0f, 7f), (Player.life, Player.transform.position.x, Player.transform.position.y));
		Run("wait 3");
		Assert.True(Player.enablePlayer);
	}
}
