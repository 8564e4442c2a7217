/*
 * xUnit tests that drive the game through the engine, with one scene per test. Launch rebuilds the
 * scene over freshly saved data and cleared preferences; the tests then call the game's methods,
 * play frames and read the singletons back. Much state outlives a test: the static engine, Time,
 * the connection state, the plug-in singletons and the files in the save folder. Launch therefore
 * resets what it can, and leaderboard checks compare against a snapshot rather than an absolute
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

// The engine stand-in is static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	static GameController game { get { return GameController.instance; } }
	static PlayerData data { get { return PlayerDataManager.instance.playerData; } }
	static AndroidNotificationManager notifications { get { return SA_Singleton<AndroidNotificationManager>.instance; } }

	// A new scene over saved data and no preferences, played until the data is loaded.
	static void Launch(PlayerData saved = null, string unityAdsId = "unity-ads-game")
	{
		Time.timeScale = 1;
		GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Scene.unityAdsId = unityAdsId;
		Engine.sceneBuilder = Scene.Build;
		Application.LoadLevel(0);
		Engine.Play(0.02f);
		// This runs after the new objects' Awake, which Build triggers during the single frame
		// above, but before any Start, which comes with the next frame; so the scene starts from
		// exactly these preferences and this data, and a null saved means default data.
		PlayerPrefs.DeleteAll();
		PlayerDataManager.instance.Save(saved ?? new PlayerData());
		Engine.Play(0.1f);
	}

	static string Log(Action action)
	{
		// Debug.Log writes to the console here, so swapping Console.Out captures every log line
		// the action produces.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		action();
		Console.SetOut(console);
		return log.ToString();
	}

	static List<long> Board()
	{
		// LoadScores returns a fresh copy, so a list taken before a run stays as it was when more
		// scores are submitted.
		return SA_Singleton<GooglePlayManager>.instance.LoadScores(GameController.LB_TOP_SCORES);
	}

	[Fact]
	public void LaunchLoadsDataConnectsAndReschedulesComeBacks()
	{
		// A notification scheduled before launch must not survive it: only four remain, and
		// seconds / 86400 turns each into whole days, such as 259200 into 3.
		notifications.ScheduleLocalNotification("Old", "", 1);
		Launch(new PlayerData { coins = 7, isGooglePlay = true });
		Assert.True(data.isLoaded);
		Assert.Equal(7, data.coins);
		Assert.False(SoundManager.muted);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.True(TimedRewardsInterface.instance.canClaim);
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.Equal(new[] { 1, 2, 3, 7 }, notifications.scheduled.Select(n => n.seconds / 86400));

		Launch();
		Assert.Equal(GPConnectionState.STATE_DISCONNECTED, GooglePlayConnection.state);
	}

	[Fact]
	public void StartGamePlaysTheSelectedCharacter()
	{
		Launch(new PlayerData { selectedCharacter = 1 });
		game.StartGame();
		Assert.Equal("Banana player(Clone)", game.player.gameObject.name);
		Assert.True(game.player.canControl);
		Assert.Same(game.player.transform, game.followTarget.target);
		Assert.Null(GameObject.FindGameObjectWithTag("Background"));
		Assert.Equal(1, data.timesPlayed);
	}

	[Fact]
	public void AScoreRaisesTheBestButABestOf0NeverTies()
	{
		Launch();
		game.StartGame();
		// With a best of 0, the first point makes the best 1 but puts up no marker.
		game.AddScore();
		Assert.Equal("score", SoundManager.playing);
		Assert.Equal("1", InterfaceController.instance.highScoreText.text);
		Assert.False(LevelGenerator.instance.highScoreMarker.activeSelf);
	}

	[Fact]
	public void ThePointThatTiesTheBestPlaysHighscoreAndMarksTheLevel()
	{
		Launch(new PlayerData { highScore = 2 });
		game.StartGame();
		game.AddScore();
		// The second point ties the best of 2, and the marker is expected at the second level's
		// place, which LevelGenerator puts (1 + 1) × 10 = 20 along x from its origin.
		game.AddScore();
		Assert.Equal("highscore", SoundManager.playing);
		Assert.True(LevelGenerator.instance.highScoreMarker.activeSelf);
		Assert.Equal(new Vector3(20, 0, 0), LevelGenerator.instance.highScoreMarker.transform.position);
		game.AddScore();
		Assert.Equal("score", SoundManager.playing);
		Assert.Equal("3", InterfaceController.instance.highScoreText.text);
	}

	[Fact]
	public void ACoinIsCountedShownAndHeard()
	{
		Launch(new PlayerData { coins = 4 });
		game.StartGame();
		game.AddCoin();
		Assert.Equal(5, data.coins);
		Assert.Equal("5", InterfaceController.instance.coinsText.text);
		Assert.Equal("coin", SoundManager.playing);
	}

	[Fact]
	public void GameOverSavesOffersAContinueAndReloadsAfter4Seconds()
	{
		Launch();
		game.StartGame();
		game.AddCoin();
		GameController first = game;
		game.GameOver();
		Assert.True(InterfaceController.instance.continuePanel.activeSelf);
		// 3.9 s after game over, the scene is still the same; 0.3 s later, 4.2 s in all, it has
		// been reloaded, with the coin kept in the saved data.
		Engine.Play(3.9f);
		Assert.Same(first, game);
		Engine.Play(0.3f);
		Assert.NotSame(first, game);
		Assert.Equal(1, data.coins);
	}

	[Fact]
	public void GameOverSubmitsTheStoredBestWhenConnected()
	{
		Launch(new PlayerData { highScore = 9 });
		// Connected after Launch, since Launch resets the state; the board should gain the stored
		// best of 9, not this run's score of 1.
		GooglePlayConnection.state = GPConnectionState.STATE_CONNECTED;
		List<long> before = Board();
		game.StartGame();
		game.AddScore();
		game.GameOver();
		Assert.Equal(before.Append(9), Board());
	}

	[Fact]
	public void The26thRunPausesUntilConnectedThenSubmitsAndStopsSuggesting()
	{
		Launch(new PlayerData { timesPlayed = 25, highScore = 4 });
		game.StartGame();
		List<long> before = Board();
		float timeScaleOnResult = -1;
		// Records Time.timeScale at the moment the connection result arrives; it is removed again
		// afterwards because the event is static and would outlive the test.
		Action<GooglePlayConnectionResult> watch = result => timeScaleOnResult = Time.timeScale;
		GooglePlayConnection.ActionConnectionResultReceived += watch;
		game.GameOver();
		GooglePlayConnection.ActionConnectionResultReceived -= watch;
		Assert.Equal(0, timeScaleOnResult);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(before.Append(4), Board());
		Assert.False(PlayerDataManager.IsConnectSuggest());
		Assert.True(data.isGooglePlay);
	}

	[Fact]
	public void Every5thRunShowsAnInterstitialAndThe11thAsksForARating()
	{
		Launch(new PlayerData { timesPlayed = 9 });
		game.StartGame();
		// timesPlayed 9 makes this the 10th run, which shows the interstitial; after Restart, the
		// 11th run shows none but opens the rate-me panel.
		Assert.Contains("interstitial at GameOver", Log(game.GameOver));
		Assert.False(InterfaceController.instance.rateMePanel.activeSelf);
		game.Restart();
		Assert.DoesNotContain("interstitial at GameOver", Log(game.GameOver));
		Assert.True(InterfaceController.instance.rateMePanel.activeSelf);
	}

	[Fact]
	public void ContinueReturnsToTheWaypointAndKeepsTheRun()
	{
		Launch();
		game.StartGame();
		game.AddScore();
		game.AddScore();
		game.player.canControl = false;
		game.player.transform.position = new Vector3(25, -8, 0);
		game.GameOver();
		GameController first = game;
		game.Continue();
		// After two points the waypoint is the second level, at 20 on x; control comes back within
		// the 5 s played afterwards, and the run, its controller and the continue count are all
		// kept.
		Assert.Equal(new Vector3(20, 0, 0), game.player.transform.position);
		Assert.False(game.player.canControl);
		Engine.Play(5);
		Assert.True(game.player.canControl);
		Assert.Same(first, game);
		Assert.Equal(1, game.timesContinue);
	}

	[Fact]
	public void RestartWithin4SecondsStartsAgainWithoutAReload()
	{
		Launch();
		game.StartGame();
		game.AddScore();
		game.player.transform.position = new Vector3(25, -8, 0);
		game.GameOver();
		GameController first = game;
		Engine.Play(1);
		// A restart 1 s after game over starts run 2 at score 0 with the player back at (0, 0, 0);
		// 4 s later, 5 s after game over, there has still been no reload.
		game.Restart();
		Assert.Equal(0, game.score);
		Assert.Equal(2, data.timesPlayed);
		Assert.Equal(new Vector3(0, 0, 0), game.player.transform.position);
		Engine.Play(4);
		Assert.Same(first, game);
	}

	[Fact]
	public void ASuccessfulConnectionLoadsTheFriendsScores()
	{
		Launch();
		SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(GameController.LB_TOP_SCORES, 12);
		// Here connect raises its result before returning, so the friends' scores can be checked
		// at once.
		SA_Singleton<GooglePlayConnection>.instance.connect();
		Assert.Equal(12, PlayerDataManager.instance.friendsScores.Last());
	}

	[Fact]
	public void TheGiftCountsDownOnceAndResets()
	{
		Launch();
		TimedRewardsInterface gift = TimedRewardsInterface.instance;
		int fired = 0;
		gift.OnCanClaim += () => fired++;
		gift.Claim();
		Assert.False(gift.canClaim);
		// The first wait is 2 minutes, and the string shows whole hours and minutes left, so just
		// under 2 minutes reads 00:01 and, further down, just under 360 minutes reads 05:59.
		Assert.Equal("00:01", gift.GetTimeString());
		// 121 s passes the 120 s wait, and OnCanClaim is expected to fire exactly once.
		Engine.Play(121);
		Assert.True(gift.canClaim);
		Assert.Equal(1, fired);
		gift.Claim();
		gift.OnResetClick();
		Assert.True(gift.canClaim);
	}

	[Fact]
	public void EachClaimWaitsLongerAndNotifiesOnlyPast120Seconds()
	{
		Launch();
		TimedRewardsInterface gift = TimedRewardsInterface.instance;
		// The wait in minutes for giftsClaimed 0 to 7; the values for 6 and 7 are both 360.
		int[] minutes = { 2, 2, 6, 30, 60, 180, 360, 360 };
		for (int claimed = 0; claimed < minutes.Length; claimed++)
		{
			data.giftsClaimed = claimed;
			notifications.CancelAllLocalNotifications();
			gift.Claim();
			// One second of slack covers the time that passes between Claim and this read; a
			// notification is expected only for waits over 2 minutes.
			Assert.InRange(gift.timer.TotalSeconds, minutes[claimed] * 60 - 1, minutes[claimed] * 60);
			Assert.Equal(minutes[claimed] > 2 ? 1 : 0, notifications.scheduled.Count);
		}
		Assert.Equal("05:59", gift.GetTimeString());
	}

	[Fact]
	public void TheGiftTimeOutlivesTheSceneAndFocusReadsTheSavedTime()
	{
		// giftsClaimed 3 gives a 30-minute wait, as in the table above.
		Launch(new PlayerData { giftsClaimed = 3 });
		TimedRewardsInterface.instance.Claim();
		Engine.Play(10);
		double left = TimedRewardsInterface.instance.timer.TotalSeconds;
		Application.LoadLevel(0);
		Engine.Play(0.1f);
		Assert.InRange(TimedRewardsInterface.instance.timer.TotalSeconds, left - 1, left);
		Engine.Play(10);
		// Focus is expected to bring the timer back to within 1 s of left, although 10 more
		// seconds of frames were played.
		game.gameObject.SendMessage("OnApplicationFocus", true);
		Assert.InRange(TimedRewardsInterface.instance.timer.TotalSeconds, left - 1, left);
		// Gone before the data is loaded, as when the app quits at once: the claim time stays.
		Application.LoadLevel(0);
		// One frame builds the scene and runs Awake, so destroying the gift before any Start
		// removes it before the data is loaded.
		Engine.Play(0.02f);
		UnityEngine.Object.Destroy(TimedRewardsInterface.instance);
		Application.LoadLevel(0);
		Engine.Play(0.1f);
		Assert.InRange(TimedRewardsInterface.instance.timer.TotalSeconds, left - 1, left);
	}

	[Fact]
	public void PickingACharacterSelectsAndSavesIt()
	{
		Launch();
		CharacterSelectionController selection = CharacterSelectionController.instance;
		selection.characters[1].OnCharacterClick();
		Assert.True(selection.characters[1].selected);
		Assert.False(selection.characters[0].selected);
		Application.LoadLevel(0);
		Engine.Play(0.1f);
		Assert.Equal("Banana", CharacterSelectionController.instance.GetSelectedCharacter().name);
	}

	[Fact]
	public void LockedUnknownAndRandomCharacters()
	{
		Launch(new PlayerData { selectedCharacter = 1 });
		CharacterSelectionController selection = CharacterSelectionController.instance;
		// Cherry, id 2, is locked, so clicking it leaves Banana selected; an unknown id gives
		// null, whether looked up directly or stored as the saved pick.
		selection.characters[2].OnCharacterClick();
		Assert.False(selection.characters[2].selected);
		Assert.Same(selection.characters[1], selection.GetSelectedCharacter());
		Assert.Null(selection.GetCharacter(9));
		data.selectedCharacter = 9;
		Assert.Null(selection.GetSelectedCharacter());
		Assert.All(Enumerable.Range(0, 50), i => Assert.NotSame(selection.characters[0], selection.GetRandomCharacter()));
	}

	[Fact]
	public void ARewardedVideoComesFromUnityAdsWhenReady()
	{
		Launch();
		List<bool> results = new List<bool>();
		// Unity Ads is ready once it has been initialised with a game id, so the video finishes
		// and the callback gets true.
		Assert.Contains("Unity Ads: video", Log(() => AdsController.instance.ShowRewardedVideo(results.Add)));
		Assert.Equal(new[] { true }, results);
	}

	[Fact]
	public void ChartboostStandsInOnceForEachCachedVideo()
	{
		// Unity Ads is not ready here, so the one cached Chartboost video answers the first
		// request and, used up by being shown, cannot answer the second.
		Launch(null, "");
		List<bool> results = new List<bool>();
		AdsController.instance.ShowRewardedVideo(results.Add);
		Assert.Equal(new[] { true }, results);
		AdsController.instance.ShowRewardedVideo(results.Add);
		Assert.Equal(new[] { true, false }, results);
	}

	[Fact]
	public void ReadinessIsPolledEvery10SecondsUntilAVideoIsThere()
	{
		Launch();
		AdsController ads = AdsController.instance;
		List<bool> reports = new List<bool>();
		ads.OnVideoAvailable += reports.Add;
		// Offline, the first poll comes after 10 s and reports false; once online, the next poll
		// reports true, and no further report follows.
		ads.checkReady = true;
		Application.internetReachability = NetworkReachability.NotReachable;
		Engine.Play(9.9f);
		Assert.Empty(reports);
		Engine.Play(0.2f);
		Assert.Equal(new[] { false }, reports);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.Play(10.1f);
		Assert.Equal(new[] { false, true }, reports);
		Assert.True(ads.IsReady());
		Engine.Play(10.1f);
		Assert.Equal(2, reports.Count);
	}

	[Fact]
	public void InterstitialsMoreGamesAndTheBannerShow()
	{
		Assert.Contains("banner admob-banner shown", Log(() => Launch()));
		AdsController ads = AdsController.instance;
		Assert.Contains("interstitial at ItemStore shown", Log(ads.ShowInterstitialShop));
		Assert.Contains("more apps at Default shown", Log(ads.ShowMoreGames));
		// The quit interstitial is not shown within 4 frames (0.08 s), but it is shown by 6 frames
		// (0.12 s).
		Assert.DoesNotContain("interstitial at Quit", Log(() => { ads.ShowInterstitialQuit(); Engine.Play(0.08f); }));
		Assert.Contains("interstitial at Quit shown", Log(() => Engine.Play(0.04f)));
	}

	[Fact]
	public void ABackgroundObjectRespawnsAtTheRightWhenHidden()
	{
		Launch();
		BackgroundObject cloud = (BackgroundObject)UnityEngine.Object.FindObjectOfType(typeof(BackgroundObject));
		AutoMoveAndRotate mover = cloud.GetComponentInParent<AutoMoveAndRotate>();
		// Spawn(0, 5, 6) is expected to give the mover a speed between 5 and 6.
		cloud.Spawn(0, 5, 6);
		float speed = mover.moveUnitsPerSecond.value.x;
		Assert.InRange(speed, 5, 6);
		// Once hidden, the cloud's mover is expected to jump to an x from 9 to 12 and a
		// whole-number y from -5 to 4, keeping its speed.
		cloud.gameObject.SendMessage("OnBecameInvisible");
		Vector3 place = cloud.transform.parent.localPosition;
		Assert.InRange(place.x, 9, 12);
		Assert.InRange(place.y, -5, 4);
		Assert.Equal(Math.Round(place.y), place.y);
		Assert.Equal(speed, mover.moveUnitsPerSecond.value.x);
	}

	[Fact]
	public void TheJointLineReachesTheAnchorAndRetractsWithoutIt()
	{
		Launch();
		game.StartGame();
		game.player.transform.position = new Vector3(1, 1, 0);
		game.player.gameObject.AddComponent<SpringJoint>().connectedAnchor = new Vector3(3, 4, 0);
		Engine.Play(0.2f);
		LineRenderer line = game.player.GetComponent<LineRenderer>();
		// The line runs from the anchor to the player, and once the joint is gone its start is
		// back at the player.
		Assert.Equal(new Vector3(3, 4, 0), line.GetPosition(0));
		Assert.Equal(new Vector3(1, 1, 0), line.GetPosition(1));
		UnityEngine.Object.Destroy(game.player.GetComponent<SpringJoint>());
		Engine.Play(0.2f);
		Assert.Equal(new Vector3(1, 1, 0), line.GetPosition(0));
	}

	[Fact]
	public void AConnectedBodyOffsetsTheAnchor()
	{
		Launch();
		game.StartGame();
		SpringJoint joint = game.player.gameObject.AddComponent<SpringJoint>();
		joint.connectedAnchor = new Vector3(0, 2, 0);
		joint.connectedBody = new GameObject("Branch").AddComponent<Rigidbody>();
		joint.connectedBody.transform.position = new Vector3(10, 0, 0);
		Engine.Play(0.2f);
		// The anchor is taken relative to the connected body: (10, 0, 0) + (0, 2, 0) = (10, 2, 0).
		Assert.Equal(new Vector3(10, 2, 0), game.player.GetComponent<LineRenderer>().GetPosition(0));
	}
}
