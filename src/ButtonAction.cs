using UnityEngine;

/// <summary>
/// A party slot or list row: released before longpresstime it is a short press, held that long it
/// is a long press, and either goes to partyMgr with the row's index and character id.
/// </summary>
public class ButtonAction : MonoBehaviour {
	public int id;
	public int index;
	private float presstime = -1f;
	private const float longpresstime = 0.5f;

	public void OnPointerDown(){
		presstime = 0f;
	}

	public void OnPointerUp(){
		if(presstime >= 0f){
			FindObjectOfType<partyMgr>().getshortpress(index, id);
		}
		presstime = -1f;
	}

	void Update(){
		if(presstime < 0f){
			return;
		}
		presstime += Time.deltaTime;
		if(presstime >= longpresstime){
			presstime = -1f;
			FindObjectOfType<partyMgr>().getlongpress(index, id);
		}
	}
}
