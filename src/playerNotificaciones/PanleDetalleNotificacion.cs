/*
 * Detail view for one notification. recibirDatos sets the text and shows at most one action
 * button, and only when a link is present. irAwebContent opens the link: on iOS through the
 * webContent scene, with the URL and return scene stored in the shared user data, and on other
 * systems through the system URL handler. activarBotonVolver and desactivarBotonVolver swap the
 * general close button for the panel's own close button.
 */
using UnityEngine;
using UnityEngine.UI;
using Privato;


	namespace playerNotificaciones{
	/// <summary>
	/// Detail view of one notification; the buttons shown depend on type and on whether a link exists.
	/// </summary>
	public class PanleDetalleNotificacion : MonoBehaviour {
		private string miLink;
		private UserDataVO data;
		public GameObject botonCerrarTodo;
		public Text textoDetalleNotificacion;
		public GameObject miScrollPrograma;

		// Use this for initialization
		void Start () {
			// The panel's own close button starts hidden and is shown only by activarBotonVolver.
			transform.Find ("ButtonCerrar").gameObject.SetActive (false);
			data = SaveSystemUserData.Instance.Data;
		}
		
		// Update is called once per frame
		void Update () {
			
		}

		public void recibirDatos(string descripcionDetalleNotificacion, string pLink,string pTipoNotificacion){
			textoDetalleNotificacion.text = descripcionDetalleNotificacion;
			miLink = pLink;
			// Both buttons are hidden first, so a notification without a link shows neither.
			transform.Find("ButtonVerLink").gameObject.SetActive (false);
			transform.Find ("ButtonVerVideo").gameObject.SetActive (false);
			if (!string.IsNullOrEmpty (miLink)) {
				// Type "link" shows the link button; any other type with a link, "information"
				// included, shows the video button.
				if(pTipoNotificacion == "link"){
					transform.Find("ButtonVerLink").gameObject.SetActive (true);
				}else {
					transform.Find ("ButtonVerVideo").gameObject.SetActive (true);
				}
			}
		}

		public void irAwebContent(){
			if (data.OS == "ios") {
				// The webContent scene reads the URL and the scene to go back to from the user
				// data.
				data.urlwebContent = miLink;
				data.escenaAnterior = "playerNotificacionesScene";
				Application.LoadLevel("webContent");
			}else{
				Application.OpenURL(miLink);
			}
		}

		public void activarBotonVolver(){
			botonCerrarTodo.SetActive (false);
			transform.Find ("ButtonCerrar").gameObject.SetActive (true);
			// Resets the detail text to the top before it is opened.
			miScrollPrograma.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
			textoDetalleNotificacion.GetComponent<EMOpenCloseMotion> ().Open ();
		}

		public void desactivarBotonVolver(){
			botonCerrarTodo.SetActive (true);
			transform.Find ("ButtonCerrar").gameObject.SetActive (false);
		}

	}
	}
