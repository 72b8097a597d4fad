using UnityEngine;

/// <summary>
/// A party unit's figure in battle. Attack plays its attack motion: a short step toward the other
/// side and back.
/// </summary>
public class Party : MonoBehaviour {
	protected float step = 30f;
	private float motion;
	private Vector3 home;

	public void Attack(){
		if(motion <= 0f){
			home = transform.localPosition;
		}
		motion = 0.2f;
		transform.localPosition = new Vector3(home.x + step, home.y, home.z);
	}

	void Update(){
		if(motion <= 0f){
			return;
		}
		motion -= Time.deltaTime;
		if(motion <= 0f){
			transform.localPosition = home;
		}
	}
}
