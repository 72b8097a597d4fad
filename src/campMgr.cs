using UnityEngine;

namespace SocialConnector {
	/// <summary>
	/// The hub screen that the goto* buttons lead back to.
	/// </summary>
	public class campMgr : functions {
		public static bool rewardvideo;

		void Start(){
			loadInit();
			textSetInit();
		}
	}
}
