/*
 * Counts down to the next timed reward and keeps the last claim time in PlayerPrefs as a
 * round-trip ("O") string, so the wait carries on while the app is closed. After GameController
 * reports the player as initialized, UpdateTimer rebuilds the remaining time from that stored time
 * and a wait that grows with giftsClaimed. FixedUpdate then counts down and raises OnCanClaim at
 * zero. Claim stores the current time and restarts the countdown.
 */
using UnityEngine;
using System;
using System.Globalization;

/* Summary: Respnsible for the reward screen.
 * Keeps the timer going even when the app isn't open.
 */
public class TimedRewardsInterface : UnitySingleton<TimedRewardsInterface>
{
    private const string TIMED_REWARDS_TIME = "TimedRewardsTime";

    private const string FMT = "O";

    public DateTime lastRewardTime;
    public TimeSpan timer;
    public bool canClaim;

    public delegate void CanClaim();

    public CanClaim OnCanClaim;

    private float coinsTimer;
    private bool isInitialized = false;

    private void Awake()
    {
        // Counting waits for player data because UpdateTimer reads giftsClaimed.
        UnitySingleton<GameController>.instance.OnPlayerInitialized += OnPlayerInitialized;
    }

    void OnPlayerInitialized()
    {
        isInitialized = true;
        UpdateTimer();
    }

    void FixedUpdate()
    {
        if (isInitialized && !canClaim)
        {
            // Setting canClaim at zero stops further ticks, so OnCanClaim fires once per
            // countdown.
            timer = timer.Subtract(TimeSpan.FromSeconds(Time.deltaTime));

            if (timer.TotalSeconds <= 0)
            {
                canClaim = true;
                if (OnCanClaim != null) OnCanClaim();
            }
        }
    }

    public string GetTimeString()
    {
        // Seconds are dropped, so the last minute shows as 00:00.
        return string.Format("{0:D2}:{1:D2}", timer.Hours, timer.Minutes);
    }

    public void Claim()
    {
        Debug.Log("Reward Claimed!");
        canClaim = false;
        PlayerPrefs.SetString(TIMED_REWARDS_TIME, DateTime.Now.ToString(FMT));

        UpdateTimer();

        // The notification delay is the full remaining wait in seconds.
        if (timer.TotalSeconds > 120)
            SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Free Gift", "Come collect your free gift!", (int)timer.TotalSeconds);
    }

    public void UpdateTimer()
    {
        string timeString = PlayerPrefs.GetString(TIMED_REWARDS_TIME);

        // Waits are 2 minutes for counts 0 and 1, then 6, 30, 60 and 180 minutes, and 360 minutes
        // for any other count.
        switch (UnitySingleton<PlayerDataManager>.instance.playerData.giftsClaimed)
        {
            case 0:
                coinsTimer = 2 * 60;
                break;
            case 1:
                coinsTimer = 2 * 60;
                break;
            case 2:
                coinsTimer = 6 * 60;
                break;
            case 3:
                coinsTimer = 30 * 60;
                break;
            case 4:
                coinsTimer = 60 * 60;
                break;
            case 5:
                coinsTimer = 180 * 60;
                break;
            default:
                coinsTimer = 360 * 60;
                break;
        }

        if (!string.IsNullOrEmpty(timeString))
        {
            lastRewardTime = DateTime.ParseExact(timeString, FMT, CultureInfo.InvariantCulture);
            // Remaining time is last claim + wait − now. Example: claimed 90 s ago with a 120 s
            // wait leaves 30 s. It goes negative when overdue.
            timer = (lastRewardTime - DateTime.Now).Add(TimeSpan.FromSeconds(coinsTimer));
        }
        else timer = TimeSpan.Zero;

        // With no stored time the timer is zero, so a reward is claimable at once.
        canClaim = timer.TotalSeconds <= 0;

        if (canClaim && OnCanClaim != null) OnCanClaim();
    }

    //For Debug purposes
    public void OnResetClick()
    {
        PlayerPrefs.DeleteKey(TIMED_REWARDS_TIME);
        UpdateTimer();
    }

    void OnDestroy()
    {
        // Saves a back-dated claim time (now + timer − wait) so the next UpdateTimer rebuilds the
        // same remaining time. Example: 600 s left of an 1800 s wait saves now − 1200 s.
        // Before the player is initialized the timer is unset, so the stored time is kept.
        if (!isInitialized) return;
        PlayerPrefs.SetString(TIMED_REWARDS_TIME, DateTime.Now.Add(timer - TimeSpan.FromSeconds(coinsTimer)).ToString(FMT));
    }
}
