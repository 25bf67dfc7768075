/*
 * Loads a scene by name through Unity's legacy level-loading call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadExample : MonoBehaviour {
	
	public void LoadExampleLevel(string name){
		
		Application.LoadLevel(name);
		
	}
	
}
