/*
 * Fetches a fixed timeline URL with a 12-second timeout (managerErrorIOS) that shows the retry
 * button. The getTimeLine coroutine decodes a JSON array of posts and keeps only those whose
 * "in_reply_to_status_id" key is present with a null value. For each post it keeps the text, date,
 * id and avatar URL in four parallel lists. crearTimeLine then instantiates one PanelTweet per
 * post. Each frame, ajustarAspectRatio changes the canvas reference resolution, the font size and
 * the date visibility whenever the orientation changes. crearTimeLine clears the cached
 * orientation so that the new panels get laid out as well.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using easy;

namespace timeLineTwitter
{
	public class ControlTimeLineTwitter : MonoBehaviour {

		public Canvas miCanvas;
		public Text textoBanner;

		private string orientacion = "";
		public GameObject PanelPortrait;

		public GameObject botonTryAgain;
		public GameObject backGround;
		public GameObject iconoLoading;

		public GameObject panelTweet;
		/// <summary>
		/// miTimeLine and the three lists after it are parallel: each kept post adds one entry to
		/// all four.
		/// </summary>
		ArrayList miTimeLine = new ArrayList ();

		ArrayList miTimeLineFecha = new ArrayList ();
		ArrayList miListIdTweet = new ArrayList ();
		ArrayList miListFotoTweet = new ArrayList ();

		List<GameObject> listaDeTweet = new List<GameObject> ();

		private UserDataVO data;

		// Use this for initialization
		void Start () {

			PanelPortrait.SetActive (false);

			data = Privato.SaveSystemUserData.Instance.Data;

			botonTryAgain.SetActive (false);
			comenzarGetTimeLine ();
		}

		// Update is called once per frame
		void Update () {
			ajustarAspectRatio ();
		}
		private void ajustarAspectRatio(){
			if (Screen.orientation.ToString () == "Portrait" && orientacion != "Portrait") {
			
				miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (450,800);
				escalarListaTweet (22,false);
				orientacion = "Portrait";
				PanelPortrait.SetActive (true);
			}
			if (Screen.orientation.ToString () != "Portrait" && orientacion != "Landscape") {

				miCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2 (800,450);
				escalarListaTweet (24,true);

				orientacion = "Landscape";
				PanelPortrait.SetActive (false);
			}
		}
		private void comenzarGetTimeLine(){

			// The timeout fires if the request is still pending after 12 seconds.
			Invoke ("managerErrorIOS", 12);

			WWW www = new WWW ("http://www.newsapp.example/phpNewsApp/timeLineTwitter/timeLineSpanish.php");
			StartCoroutine (getTimeLine (www));
		
		}
		private IEnumerator getTimeLine (WWW www)
		{
			yield return www;

			if (www.error == null) {
				
				// On this path the timeout is cancelled as soon as the request succeeds, before
				// the body is parsed.
				CancelInvoke ("managerErrorIOS");
				ArrayList rawData = JSON.JsonDecode (www.text) as ArrayList;
				if (www.text != string.Empty && www.text != "vacio" && rawData != null) {

					CancelInvoke ("managerErrorIOS");

					for (int i = 0; i < rawData.Count; i++) {
					
						// A post is kept only if the "in_reply_to_status_id" key is present with a
						// null value. A post that lacks the key, or whose value is not null, is
						// dropped.
						bool pasa = false;
						string texto = string.Empty;
						string fecha = string.Empty;
						string tweetId = string.Empty;
						string fotoTweet = string.Empty;

						Hashtable parameters = (Hashtable)rawData [i];

						foreach(DictionaryEntry kvp in parameters) { 

							string key = (string)kvp.Key;

							if (key.Equals ("in_reply_to_status_id") && kvp.Value == null) {

								pasa = true;
							}
							if (key.Equals ("text")) {

								texto = (string)kvp.Value;
							}
							if (key.Equals ("created_at")) {

								fecha = (string)kvp.Value;
							}
							if (key.Equals ("id")) {

								// The id goes through ToString because JSON gives it as a number.
								tweetId = kvp.Value.ToString() ;
							}
							// The avatar comes from the author, or for a retweet from its
							// original author.
							if (key.Equals ("user") && !parameters.ContainsKey ("retweeted_status")) {

								Hashtable usuario = (Hashtable)kvp.Value;

								foreach(DictionaryEntry kvp2 in usuario) {

									string key2 = (string)kvp2.Key;

									if (key2.Equals ("profile_image_url")) {

										fotoTweet = kvp2.Value.ToString() ;
									}
								}

							}if (key.Equals ("retweeted_status")) {

								// The "user" branch above is skipped when "retweeted_status"
								// exists, so the retweeted author's avatar is used whatever order
								// the Hashtable enumerates in.
								Hashtable retweet = (Hashtable)kvp.Value;

								foreach(DictionaryEntry kvp2 in retweet) {

									string key2 = (string)kvp2.Key;

									if (key2.Equals ("user")) {

										Hashtable usuario = (Hashtable)kvp2.Value;

										foreach(DictionaryEntry kvp3 in usuario) {

											string key3 = (string)kvp3.Key;

											if (key3.Equals ("profile_image_url")) {

												fotoTweet = kvp3.Value.ToString() ;
											}
										}
									}
								}
							}
						}

						// For example, three posts where one has a non-null in_reply_to_status_id
						// give two entries in each list and two panels.
						if (pasa) {
							miTimeLine.Add (texto);
							miTimeLineFecha.Add (fecha);
							miListIdTweet.Add (tweetId);
							miListFotoTweet.Add (fotoTweet);
						}
					}

					iconoLoading.SetActive (false);
					botonTryAgain.SetActive (false);

					// The background opens once all posts are collected, just before the panels
					// are built.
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

			for (int i = 0; i < miTimeLine.Count; i++) {
			
				GameObject panelTemp;
				panelTemp = (GameObject)Instantiate (panelTweet, panelTweet.transform.position, panelTweet.transform.rotation);
				// Each panel receives the text, date, id and avatar URL found at the same index.
				panelTemp.GetComponent<PanelTweet>().recibirDatos ((string)miTimeLine [i],(string)miTimeLineFecha [i],(string)miListIdTweet[i],(string)miListFotoTweet[i]);
				panelTemp.transform.SetParent (this.transform, false);
				listaDeTweet.Add (panelTemp);
			}
			// Clearing the cache makes the next Update apply the current layout to the panels just
			// created.
			orientacion = "";
		}

		/// <summary>
		/// Portrait calls this with size 22 and the date hidden; landscape calls it with size 24
		/// and the date shown, through PanelTweet.fechaTweet.
		/// </summary>
		public void escalarListaTweet(int tamanoFuente,bool mostrarFecha){

			for (int i = 0; i < listaDeTweet.Count; i++) {
				GameObject tweetTemp = listaDeTweet [i];
				tweetTemp.transform.Find ("TextTweet").GetComponent<Text> ().fontSize = tamanoFuente;
				tweetTemp.GetComponent<PanelTweet> ().fechaTweet.enabled = mostrarFecha;

			}
		}
		public void managerErrorIOS(){

			botonTryAgain.SetActive (true);
			iconoLoading.SetActive (false);
		}

		public void tryAgain(){

			// Reloading the scene restarts the fetch and the timeout from Start.
			Application.LoadLevel ("timeLineTwitterScene");
		}
		public void restaurarOrientacion(){

			// Limits autorotation to landscape and moves a portrait screen to LandscapeLeft.
			Screen.autorotateToLandscapeLeft = true;
			Screen.autorotateToLandscapeRight = true;
			Screen.autorotateToPortrait = false;
			Screen.autorotateToPortraitUpsideDown = false;
			if (Screen.orientation.ToString () == "Portrait") {

				Screen.orientation = ScreenOrientation.LandscapeLeft;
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
