// The start: a console program that does Unity's part. It builds the scenes and prefabs as the
// editor held them (objects, tags and inspector values; the art is blank), runs the engine
// stand-in's frames, takes one command a line and prints the last frame's screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's scene, frame count, prefs and GUI are all static, so each game begins with Begin.
/// </summary>
public static class Game
{
	const string Usage = "commands: type TEXT, click TEXT, press KEY, hold KEY SECONDS, wait SECONDS, look, quit";
	/// <summary>
	/// Prefabs, built once by the static constructor and shared by every scene. None is in
	/// Engine.scene, so they take no frames and trigger nothing; they reach the scripts only
	/// through the fields set below.
	/// </summary>
	static GameObject explosion, lazer, enemy, enemyBullet, mine, extraLife, portal;

	/// <summary>
	/// Shows the menu's first frame, then answers each input line with Run's result until input
	/// ends or a line reads quit.
	/// </summary>
	public static void Main()
	{
		Begin();
		Console.WriteLine(Usage + "\n\n" + string.Join("\n", GUI.screen) + "\n");
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.WriteLine(Run(line) + "\n");
	}

	// The menu, scene 0, with nothing kept from an earlier game.
	public static void Begin()
	{
		PlayerPrefs.DeleteAll();
		Engine.buildScene = Build;
		Engine.Load(0);
		Engine.Frame();
	}

	public static string Run(string line)
	{
		// Splits only once, so a command's text keeps its spaces: "click View Scores" gives the
		// command click and the text View Scores.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		try
		{
			switch (words[0])
			{
				case "type":
					// TextField takes this on the next frame's OnGUI and sets it back to null, so
					// the typed text goes into one field once.
					GUI.typed = rest;
					Frames(1);
					break;
				case "click":
					// The click lives for one frame. A Button drawn with this text removes it and
					// returns true, and the Clear drops a click that no button matched.
					GUI.clicks.Add(rest);
					Frames(1);
					GUI.clicks.Clear();
					break;
				case "press":
					// A press is a hold of a single frame.
					Hold(rest, 1);
					break;
				case "hold":
					// A missing or unreadable SECONDS throws inside the try, and the answer is the
					// usage line.
					Hold(rest.Split(' ')[0], Seconds(rest.Split(' ')[1]));
					break;
				case "wait":
					Frames(Seconds(rest));
					break;
				case "look":
					// Lists every object in the scene, children too, as name, tag, x and y with
					// one decimal, in invariant culture so the decimal point is a dot.
					return string.Join("\n", Engine.scene.Select(g => FormattableString.Invariant($"{g.name} {g.tag} {g.transform.position.x:0.0} {g.transform.position.y:0.0}")));
				default:
					return Usage;
			}
		}
		catch (SystemException)
		{
			return Usage;
		}
		return string.Join("\n", GUI.screen);
	}

	/// <summary>
	/// Turns seconds into whole frames of 0.02 s: 1 gives 50, 0.02 gives 1 and 4.04 gives 202.
	/// </summary>
	static int Seconds(string seconds) => (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Time.deltaTime);

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	/// <summary>
	/// The key counts as held for all the frames but as pressed down only in the first. Both sets
	/// are empty afterwards.
	/// </summary>
	static void Hold(string name, int frames)
	{
		KeyCode key = Enum.Parse<KeyCode>(name, true);
		Input.held.Add(key);
		Input.down.Add(key);
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
			Input.down.Clear();
		}
		Input.held.Clear();
	}

	/// <summary>
	/// Explosion is made first because the other prefabs' scripts point at it. Scripts that fire
	/// things get the prefab's Rigidbody, and Instantiate copies that with its whole object.
	/// </summary>
	static Game()
	{
		explosion = Prefab("Explosion", "Untagged");
		lazer = Prefab("Lazer", "Lazer");
		var lazerScript = lazer.AddComponent<LazerController>();
		lazerScript.lazerSpeed = 15;
		lazerScript.explosion = new[] { explosion, explosion };
		enemyBullet = Prefab("EnemyBullet", "EnemyBullet");
		var bulletScript = enemyBullet.AddComponent<EnemyBulletController>();
		bulletScript.enemyBulletSpeed = 6;
		bulletScript.explosion = explosion;
		enemy = Prefab("Enemy", "Enemy");
		var enemyScript = enemy.AddComponent<EnemyController>();
		enemyScript.explosion = explosion;
		enemyScript.enemyBullet = enemyBullet.rigidbody;
		enemyScript.enemyBulletInterval = 3;
		mine = Prefab("Mine", "Mine");
		mine.AddComponent<MineController>().explosion = explosion;
		extraLife = Prefab("ExtraLife", "Life");
		extraLife.AddComponent<ExtraLifeController>().skins = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
		portal = Prefab("Portal", "Untagged");
		portal.AddComponent<PortalController>();
	}

	// Not in the scene: a blank-art object that flies by its script, not by gravity.
	static GameObject Prefab(string name, string tag)
	{
		var prefab = new GameObject(name) { tag = tag };
		prefab.AddComponent<Renderer>();
		prefab.AddComponent<Collider>();
		prefab.AddComponent<Rigidbody>().useGravity = false;
		return prefab;
	}

	/// <summary>
	/// Unlike Prefab, puts the object straight into the scene with only its Transform. Callers add
	/// what it needs.
	/// </summary>
	static GameObject Make(string name, string tag, float x, float y, float z)
	{
		var made = new GameObject(name) { tag = tag };
		made.transform.position = new Vector3(x, y, z);
		Engine.scene.Add(made);
		return made;
	}

	// Scenes as the build lists them: 0 the menu, 1 to 4 the levels, 5 the scores.
	static void Build(int level)
	{
		if (level == 0)
		{
			Make("Menu", "Untagged", 0, 0, 0).AddComponent<StartScript>();
			return;
		}
		if (level == 5)
		{
			Make("Scores", "Untagged", 0, 0, 0).AddComponent<EndScript>();
			return;
		}
		GameObject mainCamera = Make("Main Camera", "MainCamera", 0, 0, -10);
		mainCamera.AddComponent<Camera>();
		var generator = mainCamera.AddComponent<EnemyGenerator>();
		// Level 1 gives an amount of 2 and a limit of 6; level 4 gives 5 and 15.
		generator.enemyAmount = level + 1;
		generator.limit = 3 * generator.enemyAmount;
		generator.secondRate = 5;
		generator.EnemyCreator = enemy.rigidbody;

		GameObject playerObject = Make("PlayerObject", "Player", 0, 7, 5);
		// The ship keeps gravity, which Rigidbody turns on by default. Its drag of 3 takes 6% of
		// its speed each frame (3 × 0.02).
		playerObject.AddComponent<Rigidbody>().drag = 3;
		playerObject.AddComponent<Collider>();
		var player = playerObject.AddComponent<PlayerController>();
		player.playerSpeed = 10;
		player.lazer = lazer.rigidbody;
		player.explosion = explosion;
		player.portal = portal;
		player.mine = mine;
		player.extralife = extraLife.rigidbody;
		player.spaceShipSteady = new Texture2D(1, 1);
		player.spaceShipMoving = new Texture2D(1, 1);
		player.currentLevel = level;
		player.myStyle = new GUIStyle();
		// The visible ship is a child at the parent's origin, so it follows PlayerObject. Make
		// also lists it in the scene by itself.
		GameObject ship = Make("Player", "Untagged", 0, 0, 0);
		ship.AddComponent<Renderer>();
		ship.transform.parent = playerObject.transform;

		// A floor 100 wide and 1 high, spanning y -11.5 to -10.5.
		Make("Floor", "Floor", 0, -11, 5).AddComponent<Collider>().size = new Vector3(100, 1, 1);
		if (level == 4)
			Make("Boss", "Untagged", 0, 5, 5).AddComponent<BossController>();
	}
}
