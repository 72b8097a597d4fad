/*
 * Requests a rewarded video ad when the object starts. When the viewer earns the reward, it grants
 * three hearts, saves, refreshes the shared text and shows a message panel. Start hooks every ad
 * event on the shared instance before loading, so the callbacks are in place before the load can
 * complete; only the reward handler does any work.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class GoogleMobileAdsDemoScript : functions
{
    /// <summary>
    /// Holds the plugin instance so that RequestRewardBasedVideo loads into the same object whose
    /// events Start subscribed to.
    /// </summary>
    public RewardBasedVideoAd rewardBasedVideo;
    private string adUnitId;

	public Text twmsg;

	public RectTransform ovl7;

	// Use this for initialization
	public void Start()
	{
		loadInit();
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

        RequestRewardBasedVideo();
	}

	private void RequestRewardBasedVideo()
	{
        adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // create empty request
		AdRequest request = new AdRequest.Builder().Build();

        // Load the rewarded video ad with the request.
        this.rewardBasedVideo.LoadAd(request, adUnitId);
	}

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
	}

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
	}

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
	}

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{
	}

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
	}

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		// The save is loaded first; hearts are granted and saved before the text refresh, so the
		// display shows the new count and the gain is already stored if the app closes afterwards.
		loadInit();
		nowhart(3);
		save();
		textSetInit();
        showov7();
        twmsg.text = "ハート３個プレゼント！";

		SocialConnector.campMgr.rewardvideo = false;
	}

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}

	// The ad instance is shared by every scene: the reward leaves with this screen, so a video
	// watched later pays once.
	void OnDestroy()
	{
		rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
	}

    /// <summary>
    /// Brings the message panel into view by moving it to its parent's origin.
    /// </summary>
    public void showov7(){
        ovl7.localPosition = new Vector3(0f,0f,0f);
    }

}
