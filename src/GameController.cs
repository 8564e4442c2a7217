using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using System.Xml.Serialization;

/// <summary>
/// Owns one run from start to game over, along with the scoring, connection, prompts and ads tied
/// to it.
/// </summary>
public class GameController : UnitySingleton<GameController>
{
    #region Constants
    //Leader Board IDs
    public const string LB_TOP_SCORES = "YOUR_LEADERBOARD_ID_TOP_SCORES";

    //Achievment IDs
    public const string ACH_FRUIT_FLYER    = "YOUR_ACHIEVEMENT_ID_FRUIT_FLYER";
    public const string ACH_FRUIT_RUSHER   = "YOUR_ACHIEVEMENT_ID_FRUIT_RUSHER";
    public const string ACH_FRUIT_TARZAN   = "YOUR_ACHIEVEMENT_ID_FRUIT_TARZAN";
    public const string ACH_FRUIT_ASTRONAUT= "YOUR_ACHIEVEMENT_ID_FRUIT_ASTRONAUT";
    public const string ACH_SEED           = "YOUR_ACHIEVEMENT_ID_SEED";
    public const string ACH_TREE           = "YOUR_ACHIEVEMENT_ID_TREE";
    public const string ACH_FINALLY_A_FRUIT= "YOUR_ACHIEVEMENT_ID_FINALLY_A_FRUIT";
    public const string ACH_JUICE          = "YOUR_ACHIEVEMENT_ID_JUICE";
    public const string ACH_FRUIT_ECONOMIST= "YOUR_ACHIEVEMENT_ID_FRUIT_ECONOMIST";
    public const string ACH_FRUIT_MONEY    = "YOUR_ACHIEVEMENT_ID_FRUIT_MONEY";
    public const string ACH_FRUIT_BANK     = "YOUR_ACHIEVEMENT_ID_FRUIT_BANK";
    public const string ACH_FRUIT_GOLD     = "YOUR_ACHIEVEMENT_ID_FRUIT_GOLD";

    public const int rewardedCoins = 20;
    #endregion

    #region Fields
    public int score;
    public PlayerController player;

    /// <summary>
    /// Invoked once from Connect, after the player data has loaded.
    /// </summary>
    public PlayerInitialized OnPlayerInitialized;//Event for when the player has all of their data loaded.
    public GameObject background;
    public FollowTarget followTarget;
    public GameObject coinPickFxPrefab;
    public GameObject voxelParticlePrefab;

    public int timesContinue;

    #endregion
    #region UnityMessages
    //Starts up the activates the game controller
    void Start()
    {
        //Confirm that the music is muted
        SoundManager.Mute(true);

        //Cencel notifications for coming backs
        SA_Singleton<AndroidNotificationManager>.instance.CancelAllLocalNotifications();

        //Make it so the app never goes idle and prevents the app from closing due to lack of in-game touching
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //Listen for the Google Play connection result
        GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;

        //If the player data is not loaded yet, try to connect
        if (!playerData.isLoaded)
        {
            Debug.Log("Trying to connect");
            StartCoroutine(Connect());
        }
    }

    void OnDestroy()
    {
        // The connection event is static, so the handler must be removed or it would keep pointing
        // at a destroyed controller.
        GooglePlayConnection.ActionConnectionResultReceived -= ActionConnectionResultReceived;
    }
    #endregion
    #region Accessors
    /// <summary>
    /// Read through the manager each time, so it always reflects the data the manager currently
    /// holds.
    /// </summary>
    private PlayerData playerData { get { return UnitySingleton<PlayerDataManager>.instance.playerData; } }
    #endregion
    #region Game Methods
    public void StartGame()
    {
        //Track achievements
        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(ACH_SEED, 1);
        // Each started run adds one step to each of these four incremental achievements.
        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(ACH_TREE, 1);
        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(ACH_FINALLY_A_FRUIT, 1);
        SA_Singleton<GooglePlayManager>.instance.IncrementAchievementById(ACH_JUICE, 1);

        //Reset the starting score
        score = 0;

        //Find the game
        background = GameObject.FindGameObjectWithTag("Background");
        followTarget = Camera.main.GetComponent<FollowTarget>();

        //Select and insiate the player
        player = ((GameObject)Instantiate(UnitySingleton<CharacterSelectionController>.instance.characters[playerData.selectedCharacter].prefab)).GetComponent<PlayerController>();
        // selectedCharacter is used as an index into the characters list.
        followTarget.target = player.transform;

        //Start game and activate player
        LevelGenerator.instance.StartGame();
        player.canControl = true;
        player.gameObject.SetActive(true);

        //Set environment game mode
        background.SetActive(false);

        //Turn on tut
        InterfaceController.instance.ShowTutorial(true);
        InterfaceController.instance.UpdateHighScore();
        InterfaceController.instance.cameraBackground.SetActive(true);

        //Play music
        SoundManager.StopMusicImmediately();
        SoundManager.PlaySFX("dne.Arcade_Racer");
        // timesPlayed rises once per run and drives the modulus checks in GameOver.
        playerData.timesPlayed++;
        // The continue count is kept per run; Continue raises it.
        timesContinue = 0;
    }

    /// <summary> 
    /// Adds a score to the score value
    /// </summary>
    public void AddScore()
    {
        //Add a point
        ++score;

        //Check if it is a highscore
        var isNewHighscore = playerData.highScore == score;
        // Compared before the high score is raised, so this is true only on the point that ties
        // the previous best. With a best of 10 it fires at 10; at 11 the best becomes 11, and
        // later points never equal it again. A best of 0 never matches, because score is at least
        // 1 here.
        if (isNewHighscore)
        {
            SoundManager.PlaySFX("highscore", false);
        }
        else
        {
            SoundManager.PlaySFX("score", false);
        }

        //Track highscore if higher
        if (score > playerData.highScore)
        {
            playerData.highScore = score;
            InterfaceController.instance.UpdateHighScore();
        }

        //Pass the message on to create more content
        LevelGenerator.instance.AddLevel(score, isNewHighscore);
    }
    /// <summary>
    /// Adds exactly one coin, then refreshes the coin display.
    /// </summary>
    public void AddCoin()
    {
        //Add coin
        playerData.AddCoins(1);
        InterfaceController.instance.AddCoins();
        InterfaceController.instance.UpdateCoins();
    }    
    #endregion
    #region Connection Methods
    /// <summary>
    /// Loads the player data and schedules reminders. This happens only while the data is not yet
    /// loaded.
    /// </summary>
    IEnumerator Connect()
    {
        //Wait for end of frame to run calls
        yield return new WaitForEndOfFrame();
        //Try to load Data
        if (!playerData.isLoaded)
        {
            UnitySingleton<PlayerDataManager>.instance.Load();
            Debug.Log(playerData.ToString());

            //Mute
            var isMute = PlayerData.IsMute();
            SoundManager.Mute(isMute);
            Debug.Log("Load Success! Spawning");
            //Execute event for player initialized
            OnPlayerInitialized();

            // Connects only for players whose data says they use Google Play and who are not
            // already connected.
            if (playerData.isGooglePlay)
            {
                //Try to Log in to the google play servers. This will make sure any achievements or scoresubmition will also hapoen on Google Play next time they play.
                if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
                {
                    SA_Singleton<GooglePlayConnection>.instance.connect();
                }
            }
            //Come back notifications
            if (!Application.isEditor)
            {
                // Delays are in seconds, so 1 * 24 * 60 * 60 = 86400 is one day. Reminders go out
                // after 1, 2, 3 and 7 days, and Start cancels them again on the next launch.
                SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Come Back", "Hey, come back! We miss you.", 1 * 24 * 60 * 60);
                SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Come Back", "Hey, come back! We miss you.", 2 * 24 * 60 * 60);
                SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Come Back", "Hey, come back! We miss you.", 3 * 24 * 60 * 60);
                SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Come Back", "Hey, come back! We miss you.", 7 * 24 * 60 * 60);
            }
        }
    }
    #endregion
    #region Cycle
    public void GameOver()
    {
        //Submit to google play
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            // Submits the stored high score, not this run's score.
            SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(GameController.LB_TOP_SCORES, playerData.highScore);
        }
        //let the ad controller start checking for ads
        UnitySingleton<AdsController>.instance.checkReady = true;
        //Save data
        UnitySingleton<PlayerDataManager>.instance.Save(playerData);
        //Show continue
        InterfaceController.instance.ShowContinue();
        //If you have internet and are not connected and are a multiple of 26 then show a suggestion to connect if it has not been shown already
        if (NetworkManager.instance.hasInternet && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED && playerData.timesPlayed % 26 == 0 && PlayerDataManager.IsConnectSuggest())
        {

            // The game stays paused until the connect callback runs, because time scale is
            // restored only there. GameOverCR waits in scaled time, so the scene reload is held
            // back as well.
            Time.timeScale = 0;
            //Try to connect
            InterfaceController.instance.CheckConnected(() =>
            {
                //When Connected submit whats on device
                SA_Singleton<GooglePlayManager>.instance.SubmitScoreById(GameController.LB_TOP_SCORES, playerData.highScore);
                //no longer suggest
                PlayerDataManager.SetConnectSuggest(false);
                Time.timeScale = 1;
            }
            );

        }
        // Runs only when timesPlayed is a multiple of 11. Because of the % 5 check below, run 55
        // shows both this prompt and an interstitial.
        if (playerData.timesPlayed % 11 == 0 && PlayerDataManager.IsRateMe())//Only show when they never have and whenever they have not selected no in the past.
        {
            InterfaceController.instance.OpenRateMe();
        }
        if (playerData.timesPlayed % 5 == 0)
        {
            UnitySingleton<AdsController>.instance.ShowInterstitialGameOver();
        }
        // Started by name so that Restart can cancel it with StopCoroutine("GameOverCR").
        StartCoroutine("GameOverCR");
    }
    IEnumerator GameOverCR()
    {
        yield return new WaitForSeconds(4f);
        SoundManager.StopSFX();
        // Reloads the current scene to reset the run.
        Application.LoadLevel(Application.loadedLevel);
    }
    /// <summary>
    /// This method continues they player back to the last waypoint
    /// </summary>
    public void Continue()
    {
        timesContinue++;
        // The run goes on, so the pending scene reload is cancelled as in Restart.
        StopCoroutine("GameOverCR");
        LevelGenerator.instance.RestartFromWaypoint();
        StartCoroutine(ContinueCR());
        InterfaceController.instance.ShowTutorial(true);
    }
    IEnumerator ContinueCR()
    {
        yield return new WaitForEndOfFrame();
        // Control is given back only after the frame ends, not in the same call as
        // RestartFromWaypoint.
        player.canControl = true;
    }
    public void Restart()
    {
        playerData.timesPlayed++;
        timesContinue = 0;

        score = 0;

        // Restart has to come within the 4 second window, or the pending scene reload still runs.
        UnitySingleton<GameController>.instance.StopCoroutine("GameOverCR");

        LevelGenerator.instance.Restart();
        player.canControl = true;

   }
    #endregion
    #region Game State Changes
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            // Refreshes the reward timer whenever the app regains focus.
            UnitySingleton<TimedRewardsInterface>.instance.UpdateTimer();
        }
    }
    #endregion
    #region Connection Callback

    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        if (result.IsSuccess) {
            Debug.Log("Connected!");
            // Friends' scores are loaded only after a successful connection.
            UnitySingleton<PlayerDataManager>.instance.LoadFriendsScore();
        } else {
            Debug.Log("Connection failed with code: " + result.code);
        }

        if (result.code == GP_ConnectionResultCode.SIGN_IN_REQUIRED) {
            return;
        }
    }

    public delegate void PlayerInitialized();
    #endregion

}
