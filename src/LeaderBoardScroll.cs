/*
 * Each frame, stops an active SpringPanel's target y from going below 0.
 */
using UnityEngine;

public class LeaderBoardScroll : MonoBehaviour {
	SpringPanel spring;

	void Start () {
	spring = GetComponent<SpringPanel>();
	}
	void Update () {
		if(spring.isActiveAndEnabled){
			if(spring.target.y < 0){
				spring.target.y = 0;
			}
		}
	}
}
