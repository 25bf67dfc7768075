/*
 * Start reads the user data, builds the URL from data.urlBase and requests the first page with
 * offset, page size, type filters, language and country. The coroutine turns each JSON object into
 * entries of five parallel lists, derives page counts from the "cantidad" field, then builds one
 * row per item plus a pager. Page and filter buttons only close the panels and set
 * accionCambioPagina; obtenerNuevasNotificaciones, invoked afterwards, moves the offset, destroys
 * the old rows and pager and requests again. A 12-second timer shows the retry button if no reply
 * arrives, and every reply cancels it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MiniJSON;
using Privato;


namespace playerNotificaciones{
/// <summary>
/// Paged list of notifications, 12 per page, filtered by type; each page is a fresh server request
/// that rebuilds the item panels and the pager.
/// </summary>
public class ControlPlayerNotificaciones : MonoBehaviour {

	public Canvas miCanvas;
	private string orientacion;
	public GameObject PanelPortrait;
	public Text textoBanner;
	public GameObject botonTryAgain;
	public GameObject imgenFondo;
	public GameObject iconoLoading;
	public GameObject panelBotonesIZ;
	public GameObject marcaBotonTodos;
	public GameObject marcaBotonVideo;
	public GameObject marcaBotonLink;
	public GameObject marcaBotonInfo;
	public GameObject miContent;
	private string accionCambioPagina;
	public GameObject miScrollPrograma;

	/// <summary>
	/// Items left over after the last full page; together with numPaginaTotales it decides whether
	/// Next is shown.
	/// </summary>
	private int notificacionesRestantes;
	/// <summary>
	/// Offset of the first item of the current page, sent to the server as "inicio".
	/// </summary>
	private int notificacionInicial;
	/// <summary>
	/// Count of full pages only, from integer division.
	/// </summary>
	private int numPaginaTotales;

	private GameObject miPaginador;
	public GameObject panelNotificacion;
	public GameObject panelDetalleNotificacion;
	public GameObject panelPaginador;
	public GameObject panelMenuIzquierda;
	public GameObject panelListNotificaciones;


	/// <summary>
	/// Rows currently on screen, kept so they can be destroyed before the next page is built.
	/// </summary>
	private List<GameObject> listaNotificaciones = new List<GameObject>(); 

	private int numPaginaActual = 1;
	private int numNotificacionesXpagina = 12; 
	/// <summary>
	/// These five lists are parallel: index i in each describes the same notification.
	/// </summary>
	private ArrayList idNotificacionList = new ArrayList ();
	private ArrayList tipoNotificacionList = new ArrayList ();
	private ArrayList descripcionNotificacionList = new ArrayList ();
	private ArrayList descripcionDetalleNotificacionList = new ArrayList ();
	private ArrayList urlNotificacionList = new ArrayList ();
	private string URL;
	private UserDataVO data;
	/// <summary>
	/// Type filters sent with each request; filtrarNotificaciones empties the ones not selected.
	/// </summary>
	private string videoSql = "video";
	private string linkSql = "link";
	private string infoSql = "information";
	// Use this for initialization
	void Start () {
		data = SaveSystemUserData.Instance.Data;
		setIdioma ();
		botonTryAgain.SetActive (false);
		marcaBotonVideo.SetActive (false);
		marcaBotonLink.SetActive (false);
		marcaBotonInfo.SetActive (false);
		URL = data.urlBase + "/motor.php";
		comenzarLecturaNotificaciones ();
	}
	
	// Update is called once per frame
	void Update () {	
		ajustarAspectRatio ();
	}

	private void ajustarAspectRatio(){
		// Compares the enum name, so only Portrait counts as portrait; every other orientation
		// gets the landscape resolution. orientacion remembers the last choice so the scaler is
		// changed only when the orientation changes.
		if (Screen.orientation.ToString() == "Portrait" && orientacion != "Portrait") {
			miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (450, 800);
			orientacion = "Portrait";
		}
		if (Screen.orientation.ToString() != "Portrait" && orientacion != "Landscape") {
			miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (800, 450);
			orientacion = "Landscape";
		}
	}

	private void setIdioma() {
		if (data.idioma == "ENGLISH") {
			textoBanner.text = "NOTIFICATIONS";		
		}
	}

	private void comenzarLecturaNotificaciones(){
		// Timeout: if the coroutine gets no reply within 12 seconds, managerErrorIOS shows the
		// retry button.
		Invoke ("managerErrorIOS", 12f);
		WWWForm form = new WWWForm ();
		form.AddField ("metodo", "getNotificacionesPro");
		// Offset and page size let the server return one page at a time.
		form.AddField ("inicio", notificacionInicial);
		form.AddField ("cantidadElementos", numNotificacionesXpagina);
		form.AddField ("videoSql", videoSql);
		form.AddField ("linkSql", linkSql);
		form.AddField ("infoSql", infoSql);
		form.AddField ("idioma", data.idioma);
		form.AddField ("pais", data.pais);
		WWW www = new WWW (URL, form);
		StartCoroutine(getNotificaciones(www));
	}
	
	private IEnumerator getNotificaciones(WWW www) {
		yield return www;
		if (www.error == null) {
			CancelInvoke("managerErrorIOS");
			// The server answers "vacio" when there are no items; it is treated like an empty
			// reply, as is one that is not a JSON array.
			ArrayList lstNotificaciones = easy.JSON.JsonDecode(www.text) as ArrayList;
			if(www.text != string.Empty && www.text != "vacio" && lstNotificaciones != null){
				CancelInvoke("managerErrorIOS");
				idNotificacionList = new ArrayList ();
				tipoNotificacionList = new ArrayList ();
				descripcionNotificacionList = new ArrayList ();
				descripcionDetalleNotificacionList = new ArrayList ();
				urlNotificacionList = new ArrayList ();

				for(int i=0; i<lstNotificaciones.Count; i++){
					string idNotificacion=string.Empty;
					string tipoNotificacion=string.Empty;
					string descripcionNotificacion = string.Empty;
					string descripcionDetalleNotificacion = string.Empty;
					string urlNotificacion = string.Empty;
					string cantidad = string.Empty;
					// Each element has to be a JSON object; any other element makes this cast
					// throw.
					Hashtable trozoLstNotificaciones = (Hashtable)lstNotificaciones[i];

					// Unknown keys are ignored and missing ones leave their field as an empty
					// string.
					foreach (DictionaryEntry Item in trozoLstNotificaciones) {
						
						string nombreClave = (string) Item.Key;

						if(nombreClave.Equals("idNotificacion")){
							idNotificacion = (string)Item.Value;
						}
						
						if(nombreClave.Equals("tipoNotificacion")){
							tipoNotificacion = (string)Item.Value;
						}

						if(nombreClave.Equals("descripcionNotificacion")){
							descripcionNotificacion = Item.Value.ToString();
						}

						if(nombreClave.Equals("descripcionDetalleNotificacion")){
							descripcionDetalleNotificacion = Item.Value.ToString();
						}

						if(nombreClave.Equals("urlNotificacion")){
							urlNotificacion = Item.Value.ToString();
						}

						if(nombreClave.Equals("cantidad")){
							cantidad = Item.Value.ToString();
						}
					}

					int notificacionesTotales;
					// If "cantidad" is missing or not a number, TryParse leaves 0, so both counts
					// below become 0.
					int.TryParse(cantidad,out notificacionesTotales);

					// Recomputed from each item, so the last item's count is used. Example:
					// cantidad 30 with 12 per page gives 2 full pages and 6 remaining.
					numPaginaTotales = notificacionesTotales / numNotificacionesXpagina;

					notificacionesRestantes = notificacionesTotales % numNotificacionesXpagina;

					idNotificacionList.Add (idNotificacion);
					tipoNotificacionList.Add (tipoNotificacion);
					descripcionNotificacionList.Add (descripcionNotificacion);
					descripcionDetalleNotificacionList.Add (descripcionDetalleNotificacion);
					urlNotificacionList.Add (urlNotificacion);
				}
				crearListaNotificaciones ();
			}else{
				CancelInvoke("managerErrorIOS");
				Debug.Log("no hay notificaciones");
				miContent.GetComponent<EMOpenCloseMotion> ().Open ();
				botonTryAgain.SetActive (true);
				iconoLoading.SetActive(false);
			}
		} else {
			CancelInvoke("managerErrorIOS");
			Debug.Log("error");
			miContent.GetComponent<EMOpenCloseMotion> ().Open ();
			botonTryAgain.SetActive (true);
			iconoLoading.SetActive(false);
		}  
		StopCoroutine ("getNotificaciones");
	}

	public void abrirDetalleNotificacion(){
	}

	public void cerrarApp(){
	}

	public void crearListaNotificaciones(){
		
		for(int i = 0 ; i < idNotificacionList.Count ; i++){
			
			// Copies the row template and passes it the shared detail panel and the two panels
			// that close when a row is tapped.
			GameObject tmpPanelNotificacion = (GameObject)Instantiate (panelNotificacion, panelNotificacion.transform.position , panelNotificacion.transform.rotation);
			tmpPanelNotificacion.GetComponent<PanelNotificacion>().recibirDatos(panelDetalleNotificacion, (string)descripcionNotificacionList[i],(string)descripcionDetalleNotificacionList[i],(string)urlNotificacionList[i],(string)tipoNotificacionList[i],
			                                                                     panelMenuIzquierda, panelListNotificaciones);
			// With false, the row keeps its layout values under the new parent instead of its
			// world position.
			tmpPanelNotificacion.transform.SetParent (transform,false);
			listaNotificaciones.Add (tmpPanelNotificacion);

		}

		// Created after the rows so it is the last child, below the list.
		GameObject tmpPanelPaginador = (GameObject)Instantiate (panelPaginador, panelPaginador.transform.position , panelPaginador.transform.rotation);
		tmpPanelPaginador.GetComponent<PanelPaginador> ().recibirDatos (gameObject);
		tmpPanelPaginador.transform.SetParent (transform,false);
		miPaginador = tmpPanelPaginador;
		// Hides Next past the last full page. For 30 items (2 pages, 6 left), pages 1 and 2 keep
		// Next and page 3 hides it.
		if (numPaginaActual > numPaginaTotales) {
			miPaginador.GetComponent<PanelPaginador> ().botonNext.SetActive (false);
		}

		// When the total divides exactly, for example 24 items (2 pages, 0 left), page 2 is
		// already the last.
		if(numPaginaActual == numPaginaTotales && notificacionesRestantes == 0){
			miPaginador.GetComponent<PanelPaginador> ().botonNext.SetActive (false);
		}
		
		// The first page has no previous page.
		if (numPaginaActual <= 1) {
			miPaginador.GetComponent<PanelPaginador> ().botonPrev.SetActive (false);
		}
		miContent.GetComponent<EMOpenCloseMotion> ().Open ();
		// A normalized position of 1 scrolls the list to the top.
		miScrollPrograma.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		panelBotonesIZ.GetComponent<EMOpenCloseMotion> ().Open ();
		imgenFondo.GetComponent<EMOpenCloseMotion> ().Open ();
		iconoLoading.SetActive(false);
		botonTryAgain.SetActive (false);

	}

	public void cambiarPagina(){
		// Only starts the transition; the offset is moved by obtenerNuevasNotificaciones.
		iconoLoading.SetActive(true);
		imgenFondo.GetComponent<EMOpenCloseMotion> ().Close ();
		panelBotonesIZ.GetComponent<EMOpenCloseMotion> ().Close ();
		
		miContent.GetComponent<EMOpenCloseMotion> ().Close ();
		accionCambioPagina = "next";
	}

	public void cambiarPaginaAnterior(){
		iconoLoading.SetActive(true);
		imgenFondo.GetComponent<EMOpenCloseMotion> ().Close ();
		panelBotonesIZ.GetComponent<EMOpenCloseMotion> ().Close ();
		
		miContent.GetComponent<EMOpenCloseMotion> ().Close ();
		accionCambioPagina = "prev";
	}

	public void obtenerNuevasNotificaciones(){
		if (accionCambioPagina == "next") {
			// Next moves the offset forward by one page, for example 0 to 12.
			notificacionInicial = notificacionInicial + numNotificacionesXpagina;
			numPaginaActual++;
		}
		if (accionCambioPagina == "prev") {
			notificacionInicial = notificacionInicial - numNotificacionesXpagina;
			numPaginaActual--;
		}
		// filtrarNotificaciones has already reset the offset to 0, so only the page number is set
		// here.
		if (accionCambioPagina == "nuevosFiltros") {
			numPaginaActual = 1;
		}



		// Removes the previous page's rows before new ones are requested.
		for(int i = 0; i < listaNotificaciones.Count ; i++){
			listaNotificaciones[i].GetComponent<PanelNotificacion>().destruirNotificacion();
		}
		listaNotificaciones = new List<GameObject> ();
		miScrollPrograma.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1.0f;
		// The pager's own buttons destroy it before calling back, and a destroyed Unity object
		// tests false, so it is not destroyed a second time here.
		if (miPaginador) {
			miPaginador.GetComponent<PanelPaginador> ().destruirPaginador ();
		}

		miPaginador = null;

		comenzarLecturaNotificaciones ();
	}

	public void filtrarNotificaciones(){
		marcaBotonTodos.SetActive (false);
		marcaBotonVideo.SetActive (false);
		marcaBotonLink.SetActive (false);
		marcaBotonInfo.SetActive (false);
		videoSql = string.Empty;
		linkSql = string.Empty;
		infoSql = string.Empty;
		// A new filter starts again at the first page with no known totals.
		notificacionesRestantes = 0;
		notificacionInicial = 0;
		numPaginaActual = 1;
		numPaginaTotales = 0;
		numNotificacionesXpagina = 12;
		
		// Picks the filter from the label of the pressed button's child "Text". A label other than
		// these four leaves all three filters empty and no mark shown.
		switch (EventSystem.current.currentSelectedGameObject.transform.Find("Text").GetComponent<Text>().text) {
		case "ALL":
			videoSql = "video";
			linkSql = "link";
			infoSql = "information";
			marcaBotonTodos.SetActive (true);
			break;
		case "VIDEO":
			videoSql = "video";
			marcaBotonVideo.SetActive (true);
			break;
		case "LINK":
			linkSql = "link";
			marcaBotonLink.SetActive (true);
			break;
		case "INFO":
			infoSql = "information";
			marcaBotonInfo.SetActive (true);
			break;
		default:
			break;
		}

		miContent.GetComponent<EMOpenCloseMotion> ().Close ();
		accionCambioPagina = "nuevosFiltros";
		panelBotonesIZ.GetComponent<EMOpenCloseMotion> ().Close ();
		imgenFondo.GetComponent<EMOpenCloseMotion> ().Close ();
		iconoLoading.SetActive(true);
	}

	public void tryAgain(){
		// Retrying reloads the whole scene, so all state starts fresh.
		Application.LoadLevel ("playerNotificacionesScene");
	}

	public void restaurarOrientacion(){
		// Locks autorotation to the two landscape orientations and turns a portrait screen to
		// landscape left.
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		if (Screen.orientation.ToString() == "Portrait") {
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public void managerErrorIOS(){

		// Shows the list area with the retry button and hides the loading icon.
		miContent.GetComponent<EMOpenCloseMotion> ().Open ();
		botonTryAgain.SetActive (true);
		iconoLoading.SetActive(false);

	}

	public void cerrarPlayerNotificaciones(){
		// Autorotation is restored before leaving this scene.
		Screen.orientation = ScreenOrientation.AutoRotation;
		if (data.modoEvento == "1") {
			Application.LoadLevel("lorvibexMenuScene");
		} else {
			Application.LoadLevel ("mainMenuScene");
		}
	}
}
}
