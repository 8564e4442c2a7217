/*
 * Builds the game's scene in code and drives it from typed commands, one per line. Main points the
 * engine at Scene.Build, requests level 0 and plays frames so that the scene exists before
 * anything reads the singletons. Every later command runs against the current GameController and
 * the other singletons, and then 0.2 s of frames let coroutines and updates react. Each command's
 * effect is shown by comparing the nine-field Status string taken before and after it, plus an
 * extra report for the joint and cloud commands, whose results Status does not show.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

// The engine's part: the scene as the editor would hold it, frames played, and typed commands
// standing in for taps, collisions, time passing and the messages the engine sends.
public static class Scene
{
	/// <summary>
	/// Build reads this on every load, so a value set before a load, as Main and the tests do,
	/// reaches the AdsController of the next scene.
	/// </summary>
	public static string unityAdsId = "unity-ads-game";

	public static void Build()
	{
		GameObject game = new GameObject("Game");
		game.AddComponent<GameController>();
		game.AddComponent<TimedRewardsInterface>();
		AdsController ads = game.AddComponent<AdsController>();
		ads.unityAdsId = unityAdsId;
		ads.admobBannerId = "admob-banner";

		// Index and name pair up as ids 0 Apple, 1 Banana and 2 Cherry, and only Cherry starts
		// locked.
		game.AddComponent<CharacterSelectionController>().characters = new[] { "Apple", "Banana", "Cherry" }.Select((name, id) =>
		{
			GameObject prefab = Inactive(name + " player");
			prefab.AddComponent<PlayerController>();
			prefab.AddComponent<LineRenderer>();
			prefab.AddComponent<DrawJoint>();
			Character character = new GameObject(name).AddComponent<Character>();
			character.id = id;
			character.name = name;
			character.prefab = prefab;
			character.locked = id == 2;
			return character;
		}).ToArray();

		InterfaceController ui = game.AddComponent<InterfaceController>();
		ui.cameraBackground = Inactive("Camera background");
		ui.tutorial = Inactive("Tutorial");
		ui.continuePanel = Inactive("Continue");
		ui.rateMePanel = Inactive("Rate me");
		ui.highScoreText = new GameObject("Best").AddComponent<Text>();
		ui.coinsText = new GameObject("Coins").AddComponent<Text>();

		LevelGenerator levels = game.AddComponent<LevelGenerator>();
		levels.levelPrefab = Inactive("Level");
		levels.highScoreMarker = Inactive("High score marker");

		// FindGameObjectWithTag finds this by its tag, and StartGamePlaysTheSelectedCharacter
		// expects no active Background once a run starts.
		new GameObject("Background").tag = "Background";
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<FollowTarget>();

		GameObject mover = new GameObject("Cloud mover");
		mover.AddComponent<AutoMoveAndRotate>();
		GameObject cloud = new GameObject("Cloud");
		// The cloud is parented before Spawn so that moving the mover moves the cloud; the hidden
		// command reports the mover's position.
		cloud.transform.parent = mover.transform;
		cloud.AddComponent<BackgroundObject>().Spawn(0f, -3f, -1f);
	}

	/// <summary>
	/// The frame loop, FindObjectOfType and FindGameObjectWithTag all skip inactive objects until
	/// SetActive(true) is called.
	/// </summary>
	static GameObject Inactive(string name)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.SetActive(false);
		return gameObject;
	}
}

public static class Program
{
	const string COMMANDS = "commands: play, score, coin, die, video, restart, pick [N], claim, reset, wait SECONDS, focus, grab X Y, release, hidden, shop, quit, more, offline, online";

	// The first argument, where given, is the Unity Ads game id ("" for none).
	public static void Main(string[] args)
	{
		Scene.unityAdsId = args.Length > 0 ? args[0] : Scene.unityAdsId;
		Engine.sceneBuilder = Scene.Build;
		// LoadLevel only flags the load, and the scene is built at the end of the first played
		// frame; reading a singleton before that would make a fresh, empty one.
		Application.LoadLevel(0);
		// 0.2 s is 10 frames of 0.02 s, so Start has run on every new behaviour before Status
		// reads it.
		Engine.Play(0.2f);
		Console.WriteLine(Status());
		Console.WriteLine(COMMANDS);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string before = Status();
			// Set by commands whose effect Status does not show; it is called only after the
			// frames have played, so it reports their result.
			Func<string> report = null;
			GameController game = GameController.instance;
			try
			{
				switch (words[0])
				{
					case "play": game.StartGame(); break;
					case "score": game.AddScore(); break;
					case "coin": game.AddCoin(); break;
					case "die": game.player.canControl = false; game.GameOver(); break;
					case "video": AdsController.instance.ShowRewardedVideo(watched => { Console.WriteLine("video watched: " + watched); if (watched) game.Continue(); }); break;
					case "restart": game.Restart(); break;
					// With a number, the character at that index is clicked, and a bad or
					// out-of-range number ends in the catch below; without a number, a random
					// character is clicked.
					case "pick": (words.Length > 1 ? CharacterSelectionController.instance.characters[int.Parse(words[1])] : CharacterSelectionController.instance.GetRandomCharacter()).OnCharacterClick(); break;
					case "claim": TimedRewardsInterface.instance.Claim(); break;
					case "reset": TimedRewardsInterface.instance.OnResetClick(); break;
					// The invariant culture makes 1.5 parse the same in every locale; the 0.2 s
					// played after every command comes on top, so wait 1 plays 1.2 s in all.
					case "wait": Engine.Play(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
					case "focus": game.gameObject.SendMessage("OnApplicationFocus", true); break;
					case "grab": game.player.gameObject.AddComponent<SpringJoint>().connectedAnchor = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0); report = Line; break;
					// With no joint, GetComponent gives null and Destroy throws on it, which
					// prints as not now.
					case "release": UnityEngine.Object.Destroy(game.player.GetComponent<SpringJoint>()); report = Line; break;
					case "hidden": Cloud().gameObject.SendMessage("OnBecameInvisible"); report = () => "cloud at " + Cloud().transform.parent.position; break;
					case "shop": AdsController.instance.ShowInterstitialShop(); break;
					case "quit": AdsController.instance.ShowInterstitialQuit(); break;
					case "more": AdsController.instance.ShowMoreGames(); break;
					case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
					case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
					// Unknown words print the list again and skip the frames and the status line.
					default: Console.WriteLine(COMMANDS); continue;
				}
				Engine.Play(0.2f);
			}
			catch (Exception e)
			{
				// A missing argument or a bad number lands here; no frames are played then, but
				// the status lines below still print.
				Console.WriteLine("not now: " + e.Message);
			}

			if (report != null)
				Console.WriteLine(report());
			string after = Status();
			string[] parts = before.Split(" | ");
			// Fields are compared by position, which works because Status always yields the same
			// nine fields in the same order; for example, coin turning coins 3 into coins 4 lists
			// just coins 4.
			string changed = string.Join(", ", after.Split(" | ").Where((part, i) => part != parts[i]));
			Console.WriteLine(after + " || changed: " + (changed.Length > 0 ? changed : "nothing"));
		}
	}

	static BackgroundObject Cloud()
	{
		return (BackgroundObject)UnityEngine.Object.FindObjectOfType(typeof(BackgroundObject));
	}

	static string Line()
	{
		LineRenderer line = GameController.instance.player.GetComponent<LineRenderer>();
		return "line from " + line.GetPosition(0) + " to " + line.GetPosition(1);
	}

	static string Status()
	{
		PlayerData data = PlayerDataManager.instance.playerData;
		GameController game = GameController.instance;
		TimedRewardsInterface gift = TimedRewardsInterface.instance;
		Character selected = CharacterSelectionController.instance.GetSelectedCharacter();
		InterfaceController ui = InterfaceController.instance;
		string panels = string.Join("+", new[] { ui.tutorial, ui.continuePanel, ui.rateMePanel }.Where(panel => panel.activeSelf).Select(panel => panel.name));
		return string.Join(" | ", "score " + game.score, "best " + data.highScore, "coins " + data.coins, "runs " + data.timesPlayed,
			"continues " + game.timesContinue, "character " + (selected == null ? "none" : selected.name),
			"gift in " + gift.GetTimeString() + (gift.canClaim ? " (can claim)" : ""), "video " + (AdsController.instance.IsReady() ? "ready" : "not ready"),
			"shown " + (panels.Length > 0 ? panels : "none"));
	}
}
