/*
 * Shows a program one day at a time, with Next and Prev buttons. On first use it fetches the days
 * from the server, stores the day names and texts in the user data and saves it. Later visits read
 * them from there without a request. nextDay and prevDay only record the direction and close the
 * container; accionArealizar, invoked afterwards, changes indiceDia, updates the text and buttons
 * and reopens the container after a short delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MiniJSON;
using System.Collections.Generic;
using Privato;

namespace playerPrograma{
	public class ControlPrograma : MonoBehaviour {
		public GameObject contenedorProgama;
		public GameObject botonMostrarPrograma;
		private string accionBoton;
		public GameObject botonNext;
		public GameObject botonPrev;
		private string prueba;
		public Text pruebaText;
		public Text nombreDiaText;
		public GameObject miScrollPrograma;
		private int indiceDia;
		
		private string URL;
		private int diaActual;
		private UserDataVO data;
		
		private ArrayList idProgramaList = new ArrayList ();
		private ArrayList nombreDiaList = new ArrayList();
		private ArrayList programaDiaList = new ArrayList ();
		
		// Use this for initialization
		void Start () {
			botonPrev.SetActive (false);
			botonMostrarPrograma.SetActive(false);
			data = SaveSystemUserData.Instance.Data;
		
			// descargoPrograma is set to "true" once the program is saved, so later visits skip
			// the request.
			if (string.IsNullOrEmpty (data.descargoPrograma)) {
				URL = data.urlBase + "/motor.php";
				comenzarLecturaPrograma ();
			} else {
				llenarPrograma ();
			}
		}

		private void llenarPrograma(){
			botonMostrarPrograma.SetActive(true);
			nombreDiaList = data.nombreDiaList;
			programaDiaList = data.programaDiaList;
			// indiceDia starts at 0, so the first cached day is shown.
			nombreDiaText.text = (string)nombreDiaList[indiceDia];
			pruebaText.text = (string)programaDiaList[indiceDia];
			// Next is shown only when there is more than one day.
			botonNext.SetActive (programaDiaList.Count > 1);
			contenedorProgama.GetComponent<EMOpenCloseMotion> ().Open ();
		}

		private void comenzarLecturaPrograma(){
			WWWForm form = new WWWForm ();
			form.AddField ("metodo", "getProgramaPro");
			form.AddField ("idioma", data.idioma);
			WWW www = new WWW (URL, form);
			StartCoroutine(getPrograma(www));
		}

		private IEnumerator getPrograma(WWW www) {
			yield return www;
			if (www.error == null) {
				if(www.text != string.Empty && www.text != "vacio"){
				
					idProgramaList = new ArrayList ();
					nombreDiaList = new ArrayList();
					programaDiaList = new ArrayList ();
					
					// The reply has to be a JSON array of objects; anything else makes these casts
					// throw.
					ArrayList lstPlan = (ArrayList)easy.JSON.JsonDecode(www.text);
					
					for(int i=0; i<lstPlan.Count; i++){
						string idPrograma=string.Empty;
						string diaProgama=string.Empty;
						string detallePrograma = string.Empty;
						Hashtable trozoLstPlan = (Hashtable)lstPlan[i];
						
						foreach (DictionaryEntry Item in trozoLstPlan) {
							
							string nombreClave = (string) Item.Key;
							
							// Missing keys leave the field empty; unknown keys are ignored.
							if(nombreClave.Equals("idPrograma")){
								idPrograma = (string)Item.Value;
							}
							
							if(nombreClave.Equals("diaProgama")){
								diaProgama = (string)Item.Value;
							}
							
							if(nombreClave.Equals("detallePrograma")){
								detallePrograma = Item.Value.ToString();
							}
						}
						
						// The three lists stay parallel by index.
						idProgramaList.Add (idPrograma);
						nombreDiaList.Add (diaProgama);
						programaDiaList.Add (detallePrograma);
					// The lists are stored in the user data and saved, and the flag makes later
					// visits use the stored copy.
					data.nombreDiaList = nombreDiaList;
					data.programaDiaList = programaDiaList;
					data.descargoPrograma = "true";
					SaveSystemUserData.Instance.Save();
					
					// indiceDia is 0 here, so the first day is shown.
					nombreDiaText.text = (string)nombreDiaList[indiceDia];
					pruebaText.text = (string)programaDiaList[indiceDia];
						}
					botonNext.SetActive (programaDiaList.Count > 1);
					botonMostrarPrograma.SetActive(true);
					contenedorProgama.GetComponent<EMOpenCloseMotion> ().Open ();
				}else{
					Debug.Log("no hay programa");
				}
			} else {
				Debug.Log("error");
			}  
			StopCoroutine ("getPrograma");
		}


		// Update is called once per frame
		void Update () {
	
		}

		public void nextDay(){
			accionBoton = "nextDay";
			// Closing the container starts the transition; accionArealizar then changes the day.
			contenedorProgama.GetComponent<EMOpenCloseMotion> ().Close ();
		}

		public void prevDay(){
			accionBoton = "prevDay";
			contenedorProgama.GetComponent<EMOpenCloseMotion> ().Close ();
		}

		public void accionArealizar(){
			// Any value other than "nextDay", including none, steps back one day.
			if (accionBoton == "nextDay"){
				indiceDia++;
				nombreDiaText.text = (string)nombreDiaList[indiceDia];
				pruebaText.text = (string)programaDiaList[indiceDia];
				
				// With 3 days, reaching index 2 hides Next.
				if(indiceDia >= programaDiaList.Count - 1){
					botonNext.SetActive (false);
				}
				
				botonPrev.SetActive (true);
			}else {
				indiceDia--;
				nombreDiaText.text = (string)nombreDiaList[indiceDia];
				pruebaText.text = (string)programaDiaList[indiceDia];
				botonNext.SetActive (true);
				// Reaching the first day hides Prev.
				if(indiceDia <= 0){
					botonPrev.SetActive (false);
				}
			}
			// Reopens the container 0.1 seconds later with the new day's text.
			Invoke ("mostrarDetallePrograma",0.1f);
		}

		public void mostrarDetallePrograma(){
			contenedorProgama.GetComponent<EMOpenCloseMotion> ().Open ();
			// A normalized position of 1 scrolls the day's text back to the top.
			miScrollPrograma.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		}
	}
}
