/*
 * Awake publishes the static instance and loads the save, so mProgress exists before any other
 * script's Start. Start signs in, shows the banner and loads a rewarded video whose two events
 * only raise flags. Other code polls those flags. Achievements are unlocked on the service and
 * marked in the save only while signed in. Scores go to a single leaderboard id.
 */
using System.Collections.Generic;
using System.Globalization;
using GoogleMobileAds;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Holds the save (mProgress) and talks to the games service and the ad service.
/// </summary>
public class MultiPlayMenuManager : MonoBehaviour {
    public static MultiPlayMenuManager _instance = null;

    public CSaveGame mProgress = null;

    /// <summary>
    /// Set by the video's events and never cleared here, so whoever polls them must reset them.
    /// </summary>
    public bool RewardBasedVideoRewarded = false;
    public bool onRewardVideoClose = false;

    public BannerView bannerView = null;
    public RewardedVideo rewardVideo = null;

    void Awake() {
        _instance = this;
        mProgress = CSaveGame.LoadFromDisk();
    }

    void Start() {
        SignIn();
        bannerView = new BannerView();
        bannerView.Show();
        rewardVideo = new RewardedVideo();
        rewardVideo.OnRewarded += HandleRewardBasedVideoRewarded;
        rewardVideo.OnClosed += HandleRewardBasedVideoClosed;
        rewardVideo.Load();
    }

    void HandleRewardBasedVideoRewarded() {
        RewardBasedVideoRewarded = true;
    }

    void HandleRewardBasedVideoClosed() {
        onRewardVideoClose = true;
        // Loads the next video after each close; the ad object here shows nothing unless it was
        // loaded.
        rewardVideo.Load();
    }

    public bool Authenticated {
        get { return PlayGamesPlatform.IsAuthenticated(); }
    }

    public void SignIn() {
        PlayGamesPlatform.SignIn();
    }

    public void SignOut() {
        PlayGamesPlatform.SignOut();
    }

    public void SaveProgress() {
        mProgress.SaveToDisk();
    }

    /// <summary>
    /// False while signed out, so the caller retries at its next check.
    /// </summary>
    public bool UnlockAchievement(string achId) {
        if (Authenticated == false) {
            return false;
        }
        PlayGamesPlatform.UnlockAchievement(achId);
        // The save's flag changes only after the service call, so a signed-out attempt leaves it
        // unset.
        mProgress.data.mUnlockedAchievement[Ids.achievement_Idx(achId)] = true;
        return true;
    }

    public void PostToLeaderboard(int score, int country) {
        // The country number travels as the score's tag text.
        PlayGamesPlatform.ReportScore(score, Ids.LEADERBOARD_ID, "" + country);
    }

    public List<LeaderboardScore> LoadScores() {
        // Asks for at most the top 20 scores.
        return PlayGamesPlatform.LoadScores(Ids.LEADERBOARD_ID, 20);
    }

    public int getCountryNumber() {
        // GeoId is a number from .NET's RegionInfo for the machine's current region.
        return RegionInfo.CurrentRegion.GeoId;
    }

    public void HideBanner() {
        bannerView.Hide();
    }

    public void ShowRewardVideo() {
        SoundManager._Instantiate.offSound();
        rewardVideo.Show();
    }
}
