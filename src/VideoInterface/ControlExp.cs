/*
 * On Start, posts a form whose "metodo" field is "getVideos" to a fixed URL and waits for the
 * reply in the getVideos coroutine. The reply body is split on '~' and the first segment is parsed
 * with MiniJSON. Its "imgVideo" value is split on '|' into urlFotos. crearInterfaz then adds one
 * copy of the panelImgVideo template per entry as a child of this object, and records each copy in
 * listaPanelImgVideo. Pressing Escape quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace VideoInterface
{
	public class ControlExp : MonoBehaviour {

		public bool modoBusqueda = false;

		public Texture texInterfaz;
		public bool menuVideosOn = false;
		public bool cambiandoCategoria = false;
		int fotosEnMovimiento = 0;

		public GameObject panelImgVideo;
		public string URL;
		public Texture texuraVideo;

		public string[] items;
		public string[] itemsValores;
		public string[] urlFotos;
		public string[] descripciones;

		public bool editing;

		public string miNombreCategoria;
		public string miNombreCategoriaRespaldo;

		public int indiceCategoria;

		string datosAbuscar = "";

		/// <summary>
		/// Shows a loading message until a non-empty reply arrives, when getVideos changes it.
		/// </summary>
		public string slectItems = "Cargando videos...";
		public string slectItemsValor = "none";
		public string descripcionVideo = "";

		/// <summary>
		/// Accumulates every panel made by crearInterfaz and crearInterfazBusqueda; it is never
		/// cleared here.
		/// </summary>
		public List<GameObject> listaPanelImgVideo = new List<GameObject> ();

		// Use this for initialization
		void Start () {

			URL = "http://newsapp.example/phpPruebaUnity/motor.php";
			comenzarLecturaVideos ();
		}

		// Update is called once per frame
		void Update () {
			if (Input.GetKeyDown(KeyCode.Escape)){
				cerrarApp ();
			}
		}

		public void cerrarApp(){
			Application.Quit ();
		}

		private void comenzarLecturaVideos(){

			WWWForm form = new WWWForm();
			form.AddField ("metodo","getVideos");


			WWW www = new WWW(URL,form);
			StartCoroutine(getVideos(www));

		}


		/// <summary>
		/// Runs once the request finishes. A network error is only logged, and an empty body leaves
		/// slectItems unchanged and builds no panels.
		/// </summary>
		private IEnumerator getVideos(WWW www){
		
			yield return www;

			if (www.error == null) {
				Debug.Log("WaitForRequest OK: " + www.text);

				if(www.text != string.Empty){

					slectItems = "Seleccione un Video";

					string[] jsontemp = www.text.Split('~');

					// Only segment 0 is parsed. Of its fields, imgVideo alone reaches the object's
					// state, through urlFotos.
					for (int i = 0; i < 1; i++) {

						Dictionary<string, object> dict = MiniJSON.Json.Deserialize(jsontemp[i]) as Dictionary<string, object>;
						string nombreVideo = (string)dict["nombreVideo"];
						string urlVideo = (string)dict["urlVideo"];
						string imgVideo = (string)dict["imgVideo"];
						string descripcionVideo = (string)dict["descripcionVideo"];
						string categoria = (string)dict["categoria"];

						// For example, an imgVideo of "a.jpg|b.jpg" gives two entries, so
						// crearInterfaz makes two panels.
						urlFotos = imgVideo.Split('|');

					}

					crearInterfaz();

				}

			}
			else
			{
				 Debug.Log("error");
			}

			StopCoroutine ("getVideos");
			yield break;
		}

		private void crearInterfaz(){

			for (int j = 0; j < 1; j++) {
				for (int i = 0; i < urlFotos.Length; i++) {

					GameObject panelImgVideoTemp;
					// Copies take the template's own position and rotation, and SetParent with
					// false keeps those values as local ones under this object.
					panelImgVideoTemp = (GameObject)Instantiate (panelImgVideo, panelImgVideo.transform.position, panelImgVideo.transform.rotation);
					panelImgVideoTemp.transform.SetParent (this.transform, false);
					listaPanelImgVideo.Add (panelImgVideoTemp);
				}
			}

		}
		/// <summary>
		/// Always makes 10 panels at this object's position; SetParent without a second argument
		/// keeps their world position.
		/// </summary>
		private void crearInterfazBusqueda(){

			for (int i = 0; i < 10; i++) {

				GameObject panelImgVideoTemp;
				panelImgVideoTemp = (GameObject)Instantiate (panelImgVideo, this.transform.position, this.transform.rotation);
				panelImgVideoTemp.transform.SetParent (this.transform);
				listaPanelImgVideo.Add (panelImgVideoTemp);
			}
		}

	}
	/// <summary>
	/// Plain holder for four strings, all set by the constructor.
	/// </summary>
	public class vSData {
		public string title;
		public string thumbnail;
		public string id;
		public string description;

		public vSData(string newtitle, string newthumbnail, string newId,string newdescription) {
			title = newtitle;
			thumbnail = newthumbnail;
			id = newId;
			description = newdescription;
		}
	}
}
