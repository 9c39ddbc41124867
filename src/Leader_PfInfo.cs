/*
 * On Awake, points this object's drag script at the LeaderBoard_Bar scroll view.
 */
using UnityEngine;

public class Leader_PfInfo : MonoBehaviour {
	UIDragScrollView drag;

	void Awake(){
		drag = GetComponent<UIDragScrollView>();
		drag.scrollView = GameObject.Find ("LeaderBoard_Bar").GetComponent<UIScrollView>();
	}
}
