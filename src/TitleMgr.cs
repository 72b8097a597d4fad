using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The first screen: loads the save and starts the music of the "MainSound" object at the saved
/// BGM volume. The music is kept across scenes, so configMgr.volumesave can change it later.
/// </summary>
public class TitleMgr : functions {
	public static BannerView bannerView;

	void Start(){
		loadInit();
		if(msound == null){
			GameObject ms = GameObject.Find("MainSound");
			msound = ms.GetComponent<AudioSource>();
			DontDestroyOnLoad(ms);
			msound.Play();
		}
		msound.volume = 0.01f * ((nowsoundvolume & 0xfffff) / 1000);
	}
}
