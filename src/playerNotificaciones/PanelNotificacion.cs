/*
 * One notification row: ControlPlayerNotificaciones calls recibirDatos once per row to set its
 * summary text, type icon and the values the detail view needs. A tap calls
 * mostroDetalleNotificacion, which passes the stored detail text, link and type to the shared
 * detail panel, opens it and closes the left menu and the list. destruirNotificacion removes the
 * row when a page is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;

namespace playerNotificaciones{
/// <summary>
/// One row of the notification list; keeps the detail text, link and type so the shared detail
/// panel can be filled on tap.
/// </summary>
public class PanelNotificacion : MonoBehaviour {

	public GameObject imgVideo;
	public GameObject imgLink;
	public GameObject imgInfo;
	public Text textoNotificacion;

	private string miLink;
	private string tipoNotificacion;
	public GameObject panelDetalleNotificacion;
	private GameObject panelMenuIzquierda;
	private GameObject panelListNotificaciones;

	private string descripcionDetalleNotificacion;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void recibirDatos(GameObject miPanel, string textoSimpleNotificacion, string pDescripcionDetalleNotificacion,
	                         string pLink, string pTipoNotificacion,GameObject pPanelMenuIzquierda, GameObject pPanelListNotificaciones){

		panelDetalleNotificacion = miPanel;
		textoNotificacion.text = textoSimpleNotificacion;
		descripcionDetalleNotificacion = pDescripcionDetalleNotificacion;
		miLink = pLink;
		panelMenuIzquierda = pPanelMenuIzquierda;
		panelListNotificaciones = pPanelListNotificaciones;
		tipoNotificacion = pTipoNotificacion;
		// All icons are cleared first so exactly one shows for a known type; any other type string
		// shows none.
		imgVideo.SetActive (false);
		imgLink.SetActive (false);
		imgInfo.SetActive (false);
		switch (pTipoNotificacion) {
		case "information":
			imgInfo.SetActive(true);
			break;
		case "video":
			imgVideo.SetActive (true);
			break;
		case "link":
			imgLink.SetActive (true);
			break;
		default:
			break;
		}
	}

	public void mostroDetalleNotificacion(){
		// The detail panel is shared by every row, so each tap replaces what it shows.
		panelDetalleNotificacion.GetComponent<PanleDetalleNotificacion> ().recibirDatos (descripcionDetalleNotificacion, miLink, tipoNotificacion);
		panelDetalleNotificacion.GetComponent<EMOpenCloseMotion> ().Open ();
		panelMenuIzquierda.GetComponent<EMOpenCloseMotion> ().Close ();
		panelListNotificaciones.GetComponent<EMOpenCloseMotion> ().Close ();
	}

	public void destruirNotificacion(){
		GameObject.Destroy (gameObject);
		GameObject.Destroy (this);
	}
}
}
