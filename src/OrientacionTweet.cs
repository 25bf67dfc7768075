/*
 * Holds a canvas reference and tests each frame whether the screen orientation reads as
 * "Portrait".
 */
using UnityEngine;
using UnityEngine.UI;

public class OrientacionTweet : MonoBehaviour {

	public Canvas miCanvas;

	void Start () {
	
	}

	void Update () {
	
		if (Screen.orientation.ToString () != "Portrait") {
		
		}
		if (Screen.orientation.ToString () == "Portrait") {
			
		}
	}
}
