/*
 * Fetches a news feed from the URL stored in the shared user data (data.noticiasConfigApp). A
 * 12-second Invoke of managerErrorIOS acts as a timeout that shows the retry button. The
 * getTimeLine coroutine decodes the reply as a JSON array and copies four fields of each object
 * into parallel lists. crearTimeLine then instantiates one PanelNoticia per item and hands it this
 * GameObject, so that a panel can call back into irAwebContent. Every frame, ajustarAspectRatio
 * reapplies the canvas resolution and the panel layout when the orientation changes. crearTimeLine
 * clears the cached orientation so that the next frame lays out the new panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using easy;

namespace timeLineNoticias
{
	public class ControlTimeLineNoticias : MonoBehaviour {

		public Canvas miCanvas;
		public Text textoBanner;

		/// <summary>
		/// Caches the layout last applied, so that ajustarAspectRatio does its work once per change
		/// and not every frame.
		/// </summary>
		private string orientacion = "";
		public GameObject PanelPortrait;

		public GameObject botonTryAgain;
		public GameObject backGround;
		public GameObject iconoLoading;

		public GameObject panelNoticia;

		/// <summary>
		/// Parallel lists: index i in all four describes the same news item, because every item
		/// adds one entry to each list.
		/// </summary>
		ArrayList miTituloList = new ArrayList ();
		ArrayList miImgList = new ArrayList ();
		ArrayList miUrlList = new ArrayList ();
		ArrayList miContenidoList = new ArrayList ();

		List<GameObject> listaDeNoticias = new List<GameObject> ();

		private UserDataVO data;

		void Start () {

			PanelPortrait.SetActive (false);
			data = Privato.SaveSystemUserData.Instance.Data;
			setIdioma ();
			botonTryAgain.SetActive (false);
			comenzarGetTimeLine ();
		}

		void Update () {
			ajustarAspectRatio ();
		}
		private void ajustarAspectRatio(){
			// Any orientation other than "Portrait", including upside-down portrait, takes the
			// landscape branch.
			if (Screen.orientation.ToString () == "Portrait" && orientacion != "Portrait") {
			
				miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (450,800);
				// In portrait, titles use size 22 and the content text is hidden; landscape keeps
				// size 22 and shows the content.
				escalarListaNoticias (22,false);
				orientacion = "Portrait";
				PanelPortrait.SetActive (true);
			}
			if (Screen.orientation.ToString () != "Portrait" && orientacion != "Landscape") {
			
				miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (800,450);

				escalarListaNoticias (22,true);
				orientacion = "Landscape";
				PanelPortrait.SetActive (false);
			}
		}

		private void setIdioma(){
			// Only "ENGLISH" changes the banner; any other language keeps the text set in the
			// scene.
			if (data.idioma == "ENGLISH") {
			
				textoBanner.text = "NEWS";
			}
		}
		private void comenzarGetTimeLine(){
			
			// If the request is still pending after 12 seconds, the retry button appears. A later
			// success still hides it, because the success path turns botonTryAgain off.
			Invoke ("managerErrorIOS", 12);

			WWW www = new WWW (data.noticiasConfigApp);
			StartCoroutine (getTimeLine (www));
		
		}
		private IEnumerator getTimeLine (WWW www)
		{
			yield return www;
			
			if (www.error == null) {
				CancelInvoke ("managerErrorIOS");

				// The literal "vacio" is how the server reports an empty feed and is handled the
				// same as an empty body or one that is not a JSON array.
				ArrayList rawData = JSON.JsonDecode (www.text) as ArrayList;
				// JsonDecode has already run, and rawData is null when the body is not a JSON
				// array, so such replies end up on the retry path.
				if (www.text != string.Empty && www.text != "vacio" && rawData != null) {

					CancelInvoke ("managerErrorIOS");

					for (int i = 0; i < rawData.Count; i++) {
					
						string titulo = string.Empty;
						string img = string.Empty;
						string url = string.Empty;
						string contenido = string.Empty;

						// Each array element is cast to Hashtable, so it has to be a JSON object.
						// A key that is missing leaves its field as an empty string.
						Hashtable parameters = (Hashtable)rawData [i];

						foreach(DictionaryEntry kvp in parameters) { 

							string key = (string)kvp.Key;

							if (key.Equals ("imgTemp")) {

								img = (string)kvp.Value;
							}
							if (key.Equals ("tituloTemp")) {

								titulo = (string)kvp.Value;
							}
							if (key.Equals ("urlTemp")) {

								// The URL and content are read through ToString, so non-string
								// JSON values are accepted; the image and title are cast to
								// string.
								url = kvp.Value.ToString() ;
							}
							if (key.Equals ("contenidoTemp")) {

								contenido = kvp.Value.ToString();
							}
						}
						miTituloList.Add (titulo);
						miImgList.Add (img);
						miUrlList.Add (url);
						miContenidoList.Add (contenido);
					}

					iconoLoading.SetActive (false);
					botonTryAgain.SetActive (false);

					// The background opens only after the lists are complete, just before the
					// panels are built.
					backGround.GetComponent<EMOpenCloseMotion> ().Open ();

					StopCoroutine ("getTimeLine");
					crearTimeLine ();
				} 
				else {
					
					botonTryAgain.SetActive (true);
					iconoLoading.SetActive (false);

					StopCoroutine ("getTimeLine");
					CancelInvoke ("managerErrorIOS");
				}

			} else {
				
				botonTryAgain.SetActive (true);
				iconoLoading.SetActive (false);

				StopCoroutine ("getTimeLine");
				CancelInvoke ("managerErrorIOS");
			}
			StopCoroutine ("getTimeLine");
			yield break;
		}
		public void crearTimeLine(){

			for (int i = 0; i < miTituloList.Count; i++) {
			
				GameObject panelTemp;
				panelTemp = (GameObject)Instantiate (panelNoticia, panelNoticia.transform.position, panelNoticia.transform.rotation);
				// Each panel receives its item's four strings plus this GameObject, which it uses
				// later to reach irAwebContent.
				panelTemp.GetComponent<PanelNoticia>().recibirDatos ((string)miTituloList [i],(string)miImgList [i],(string)miUrlList[i],(string)miContenidoList[i],this.gameObject);
				panelTemp.transform.SetParent (this.transform, false);
				listaDeNoticias.Add (panelTemp);
			}
			// Clearing the cache makes the next Update apply the current orientation's layout to
			// the panels just created.
			orientacion = "";
		}

		/// <summary>
		/// Each panel needs children named "TextTitulo" and "TextContenido", which are looked up by
		/// name.
		/// </summary>
		public void escalarListaNoticias(int tamanoFuente,bool mostrarContenido){

			for (int i = 0; i < listaDeNoticias.Count; i++) {
				GameObject noticiaTemp = listaDeNoticias [i];
				noticiaTemp.transform.Find ("TextTitulo").GetComponent<Text> ().fontSize = tamanoFuente;
				noticiaTemp.transform.Find ("TextContenido").GetComponent<Text>().enabled = mostrarContenido;

			}
		}
		public void managerErrorIOS(){

			botonTryAgain.SetActive (true);
			iconoLoading.SetActive (false);
		}
		public void restaurarOrientacion(){

			// Limits autorotation to the two landscape orientations and, if the screen is in
			// portrait now, forces LandscapeLeft.
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			if (Screen.orientation.ToString () == "Portrait") {
			
				Screen.orientation = ScreenOrientation.LandscapeLeft;
			}
		}
		public void tryAgain(){

			// Reloading the scene restarts the whole fetch from Start.
			Application.LoadLevel ("timeLineNoticiasScene");
		}
		public void irAwebContent(string miLink){
				
			// On "ios", the link and the scene to return to are stored in the shared user data
			// before the webContent scene loads. Other systems open the link in the external
			// browser.
			if (data.OS == "ios") {

				data.urlwebContent = miLink;
				data.escenaAnterior = "timeLineNoticiasScene";

				Application.LoadLevel ("webContent");

			} else {
			
				Application.OpenURL (miLink);
			}
		}
		public void cerrarControlTimeLine(){

			// Both branches restore autorotation; modoEvento "1" chooses which menu scene loads.
			if (data.modoEvento == "1") {

				Screen.orientation = ScreenOrientation.AutoRotation;
				Application.LoadLevel ("lorvibexMenuScene");

			} else {
			
				Screen.orientation = ScreenOrientation.AutoRotation;
				Application.LoadLevel ("mainMenuScene");
			}
		}

	}
}
