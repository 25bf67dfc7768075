/*
 * Cross-fades between two stacked backgrounds, cycling through listaSprites. One background is
 * shown while the other is hidden. Each switch loads the next sprite into the hidden one and swaps
 * their roles.
 */
using UnityEngine;
using UnityEngine.UI;
public class SliceShowModoLorvibex : MonoBehaviour {
	public GameObject fondo1,fondo2;
	public Sprite[] listaSprites;
	private int indiceSprite;
	private int fondoActual=1;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Schedules a single switch after 4 seconds. apagarFondo does not reschedule itself, so each
	/// call gives one change.
	/// </summary>
	public void iniciaCambioFondo(){
		
		Invoke("apagarFondo",4.0f);
	}
	
	
	
	public void apagarFondo(){
		
		indiceSprite++;
		// Wraps the index: with 3 sprites, index 2 becomes 0 on the next switch.
		if(indiceSprite>=listaSprites.Length){
			indiceSprite=0;
		}
		
		if(fondoActual==1){
			fondo1.GetComponent<EMOpenCloseMotion>().Close();
			
			fondo2.GetComponent<Image> ().sprite = listaSprites[indiceSprite];
			
			fondo2.GetComponent<EMOpenCloseMotion>().Open();
			fondoActual=2;
		}else{
			fondo2.GetComponent<EMOpenCloseMotion>().Close();
			
			fondo1.GetComponent<Image> ().sprite = listaSprites[indiceSprite];
			
			fondo1.GetComponent<EMOpenCloseMotion>().Open();
			fondoActual=1;
		}
		
		
	}
	
	public void cambiarFondo(){
		
		
		
	}
}
