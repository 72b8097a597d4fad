using UnityEngine;

/// <summary>
/// A list row's button: a tap hands the row's index to the screen's handler, the stage detail on
/// the stage list and the item selection on the equipment list.
/// </summary>
public class ButtonP : MonoBehaviour {
	public int index;
	public int id;

	public void onclick(){
		stageselectMgr smgr = FindObjectOfType<stageselectMgr>();
		if(smgr != null){
			smgr.showov1(index);
		}else{
			FindObjectOfType<equipMgr>().selecteq(index);
		}
	}
}
