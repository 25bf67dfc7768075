/*
 * Fetches an event timeline from a fixed URL and keeps only the posts whose
 * "in_reply_to_status_id" key is present and null. It picks one of them at random. Update then
 * downloads that post's avatar and, once it is loaded, sets the text and opens the panel. A timer
 * closes the panel after 10 seconds, and cerrarManual can close it earlier. A network error, an
 * empty reply or a reply with no kept post schedules comenzarGetTimeLine again in 12 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using easy;

namespace ultimoTweet
{
	public class UltimoTweet : MonoBehaviour {

		public Text textoTweet;
		public GameObject miPanelUltimoTweet;

		public RawImage imagenTweet;
		Texture2D t_dynamic_tx; 
		WWW t_load; 
		bool comenzar = false;

		int tweetRandom;
		/// <summary>
		/// miTimeLine and the three lists after it are parallel, so tweetRandom indexes the same
		/// post in each of them.
		/// </summary>
		ArrayList miTimeLine = new ArrayList ();

		ArrayList miTimeLineFecha = new ArrayList ();
		ArrayList miListIdTweet = new ArrayList ();
		ArrayList miListFotoTweet = new ArrayList ();

		List<GameObject> listaDeTweet = new List<GameObject> ();
		UserDataVO data;

		// Use this for initialization
		void Start () {
			data = Privato.SaveSystemUserData.Instance.Data;
			comenzarGetTimeLine ();

		}

		// Update is called once per frame
		void Update () {

			if (comenzar) {

				if (t_load == null) {

					// The avatar URL at the chosen index is fetched on the first frame after
					// mostrarTweet.
					t_load = new WWW (miListFotoTweet [tweetRandom] as string); 

				} else if (t_load.isDone && t_dynamic_tx == null) { 

					t_dynamic_tx = new Texture2D (64, 64);

					t_load.LoadImageIntoTexture (t_dynamic_tx);
					imagenTweet.texture = t_dynamic_tx ;

					comenzar = false;
					// The text is set and the panel opened only after the image has loaded, so
					// both appear at the same time.
					textoTweet.text = miTimeLine [tweetRandom] as string;
					miPanelUltimoTweet.GetComponent<EMOpenCloseMotion> ().Open ();
					// Closes the panel after 10 seconds unless cerrarManual cancels the timer
					// first.
					Invoke ("sacarTweet", 10);
				}      
			}

		}
		public void comenzarGetTimeLine(){

			// The lists are rebuilt on each fetch, so a retry does not mix its posts with earlier
			// ones.
			miTimeLine = new ArrayList ();
			miTimeLineFecha = new ArrayList ();
			miListIdTweet = new ArrayList ();
			miListFotoTweet = new ArrayList ();

			listaDeTweet = new List<GameObject> ();

			WWW www = new WWW ("http://www.newsapp.example/phpPruebaUnity/timeLineEvent.php");
			StartCoroutine (getTimeLine (www));

		}
		private IEnumerator getTimeLine (WWW www)
		{
			yield return www;

			if (www.error == null) {

				ArrayList rawData = JSON.JsonDecode (www.text) as ArrayList;
				if (www.text != string.Empty && www.text != "vacio" && rawData != null) {

					for (int i = 0; i < rawData.Count; i++) {
					
						// A post is kept only if "in_reply_to_status_id" is present with a null
						// value.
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

								tweetId = kvp.Value.ToString() ;
							}
							// When "retweeted_status" exists, only the branch below sets the
							// avatar, taking it from the retweeted author.
							if (key.Equals ("user") && !parameters.ContainsKey ("retweeted_status")) {

								Hashtable usuario = (Hashtable)kvp.Value;

								foreach(DictionaryEntry kvp2 in usuario) {

									string key2 = (string)kvp2.Key;

									if (key2.Equals ("profile_image_url")) {

										fotoTweet = kvp2.Value.ToString() ;
									}
								}

							}if (key.Equals ("retweeted_status")) {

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

						if (pasa) {
							miTimeLine.Add (texto);
							miTimeLineFecha.Add (fecha);
							miListIdTweet.Add (tweetId);
							miListFotoTweet.Add (fotoTweet);
						}
					}
					StopCoroutine ("getTimeLine");
					if (miTimeLine.Count > 0) {
						mostrarTweet();
					} else {
						// The request succeeded but no post passed the filter, so the fetch is
						// tried again in 12 seconds.
						Invoke ("comenzarGetTimeLine", 12);
					}
				} else {
					StopCoroutine ("getTimeLine");
					// An empty or "vacio" reply, one with no post to show and a network error all
					// schedule a new fetch in 12 seconds, with no limit on retries.
					Invoke ("comenzarGetTimeLine", 12);
				}
			} else {
				StopCoroutine ("getTimeLine");
				Invoke ("comenzarGetTimeLine", 12);
			}
			StopCoroutine ("getTimeLine");
			yield break;
		}
		private void mostrarTweet(){

			// Clearing both fields lets Update start a fresh download for the newly chosen post.
			t_load = null;
			t_dynamic_tx = null;

			comenzar = true;
			// Random.Range with int bounds excludes the maximum, giving an index from 0 to
			// Count-1; it is only called with at least one post.
			tweetRandom = Random.Range (0, miTimeLine.Count);

		}
		public void verDetalleTweet(){

			// Uses the same index as the post on screen, so the status opened matches the
			// displayed text.
			Application.OpenURL ("https://twitter.com/SampleAccount/status/" + miListIdTweet[tweetRandom]);
		}
		public void cerrarManual(){

			// Cancelling the pending timer first keeps Close from being called a second time when
			// the 10 seconds run out.
			CancelInvoke ("sacarTweet");
			sacarTweet ();
		}
		private void sacarTweet(){
			miPanelUltimoTweet.GetComponent<EMOpenCloseMotion> ().Close ();
		}
	}
}
