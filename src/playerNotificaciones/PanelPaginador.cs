/*
 * Pager row: its Next and Prev buttons forward to the ControlPlayerNotificaciones on the object
 * given to recibirDatos and then destroy the pager, since the controller builds a new one with
 * each page.
 */
using UnityEngine;

namespace playerNotificaciones{
public class PanelPaginador : MonoBehaviour {

	private GameObject miPadre;
	public GameObject botonNext;
	public GameObject botonPrev;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void recibirDatos(GameObject miPanelPadre){
		// Needs to be called before either button is used, because miPadre is not set otherwise.
		miPadre = miPanelPadre;

	}

	public void cambiarPagina(){
		miPadre.GetComponent<ControlPlayerNotificaciones> ().cambiarPagina ();
		destruirPaginador ();
	}

	public void cambiarPaginaAnterior(){
		miPadre.GetComponent<ControlPlayerNotificaciones> ().cambiarPaginaAnterior ();
		destruirPaginador ();
	}

	public void destruirPaginador(){
		GameObject.Destroy (gameObject);
		GameObject.Destroy (this);
	}
}
}
