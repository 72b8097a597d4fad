using System;
using UnityEngine;

/// <summary>
/// Watches whether its row overlaps the target view rect and reports each change, the first state
/// included, through onChangedEvent.
/// </summary>
public class ViewRectObserveComponent : MonoBehaviour {
	private RectTransform targetViewRect;
	private Action<bool> onChangedEvent;
	private int entered = -1;

	public void Initialize(RectTransform targetViewRect, Action<bool> onChangedEvent){
		this.targetViewRect = targetViewRect;
		this.onChangedEvent = onChangedEvent;
		entered = -1;
	}

	void Update(){
		if(onChangedEvent == null){
			return;
		}
		Vector3[] row = new Vector3[4];
		Vector3[] view = new Vector3[4];
		GetComponent<RectTransform>().GetWorldCorners(row);
		targetViewRect.GetWorldCorners(view);
		bool inside = row[0].x < view[2].x && row[2].x > view[0].x && row[0].y < view[2].y && row[2].y > view[0].y;
		if((inside ? 1 : 0) != entered){
			entered = inside ? 1 : 0;
			onChangedEvent(inside);
		}
	}
}
