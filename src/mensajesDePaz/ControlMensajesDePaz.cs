/*
 * Shows a cycling set of messages with their authors over one of seven skybox materials while the
 * camera object slowly turns. Start picks a random skybox, fades the camera in and posts a request
 * to a fixed URL. The coroutine splits the reply into two parallel arrays of messages and authors,
 * shows the first pair, starts looping music and opens the main panel. The buttons only record an
 * action in miAccion, and accionDeCambio acts on it when it is invoked later. It either fades out
 * to cambioFrase, which moves to the next pair with a new skybox and rotation, or loads a menu
 * scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MiniJSON;
using System.Collections.Generic;
using Privato;

namespace mensajesDePaz{
public class ControlMensajesDePaz : MonoBehaviour {
	private string path;
	private string miAccion;
	public AudioSource musicaDeFondo;
	
	public GameObject panelPrincipal;
	public Material[] myMaterialsSkyBox = new Material[7];
	private int indiceSkybox;
	public GameObject botonSigMensaje;
	public GameObject botonShare;
	public GameObject botonCerrar;
	private int numFase = 1;
	public Text mensajeText;
	public Text autorText;
	private bool comenzarRelato;
	private bool puedoSeguirConLaMoraleja;
	private int indiceMoraleja;
	private string URL;
	private string[] moraleja;
	private string[] autorList;
	private string word;
	private string words;
	private UserDataVO data;

	// Use this for initialization
	void Start () {
		data = SaveSystemUserData.Instance.Data;
		// Random.Range with int arguments excludes the upper bound, so this yields 0 to 6, one
		// index per material in the seven-slot array.
		indiceSkybox = Random.Range(0,7);
		RenderSettings.skybox = myMaterialsSkyBox[indiceSkybox];
		botonSigMensaje.SetActive(false);
		iTween.CameraFadeAdd ();
		iTween.CameraFadeFrom (iTween.Hash ("amount", 0.5));
		comenzarRelato = false;
		URL = "http://peace-messages.example/phpPruebaUnity/motor.php";
		comenzarGetFraseTipo1 ();
	}
	
	// Update is called once per frame
	void Update () {
		// A slow spin of 2 degrees per second around the vertical axis, scaled by frame time so it
		// does not depend on frame rate.
		transform.Rotate (0,2 * Time.deltaTime, 0);
	}

	private void cambiarCamara(){
		int grados = Random.Range (0,360);
		transform.Rotate (0,grados, 0);
		// Steps through the skyboxes in order from the random start, wrapping from 6 back to 0.
		indiceSkybox++;
		
		if(indiceSkybox > 6){indiceSkybox=0;}
		RenderSettings.skybox = myMaterialsSkyBox[indiceSkybox];
	}

	public void funcionNuevoMensaje(){
		// Records the choice only; accionDeCambio reads it and does the work.
		miAccion = "funcionNuevoMensaje";
	}

	public void cerrarModulo(){
		miAccion = "cerrarModulo";
		iTween.CameraFadeTo (iTween.Hash ("amount", 0.5,"delay", 0,  "onComplete", string.Empty, "onCompleteTarget", gameObject));	
	}

	public void accionDeCambio(){
		if (miAccion == "funcionNuevoMensaje") {
			Application.CaptureScreenshot(Application.dataPath + "/StreamingAssets/Screenshot.png");
			iTween.CameraFadeTo (iTween.Hash ("amount", 0.5, "delay", 0, "onComplete", "cambioFrase", "onCompleteTarget", gameObject));	
		} else {
			
			// A modoEvento of "1" returns to the event menu; any other value, null included,
			// returns to the main menu.
			if(data.modoEvento == "1"){
				Application.LoadLevel("lorvibexMenuScene");
			}else {
				Application.LoadLevel("mainMenuScene");
			}
		}
	}

	private void comenzarGetFraseTipo1(){
		WWWForm form = new WWWForm ();
		form.AddField ("metodo", "getMensajesDePaz");
		WWW www = new WWW (URL, form);
		StartCoroutine(getFraseTipo1(www));
	}

	private IEnumerator getFraseTipo1(WWW www) {
		yield return www;
		if (www.error == null) {
			if(www.text != string.Empty){
				
				Dictionary<string, object> dicJSON = Json.Deserialize (www.text) as Dictionary<string, object>;

				// Both fields are '|'-separated lists read by the same index, so the author list
				// needs at least as many pieces as the message list.
				moraleja = ((string)dicJSON["textoMensajesDePaz"]).Split('|');

				autorList = ((string)dicJSON["autorMensajesDePaz"]).Split('|');

				comenzarRelato = true;
				// indiceMoraleja is still 0 here, so the first pair is shown.
				mensajeText.text = moraleja[indiceMoraleja];
				autorText.text ="Autor : "+autorList[indiceMoraleja];
				botonSigMensaje.SetActive(true);

				musicaDeFondo.loop = true;
				musicaDeFondo.Play();

				panelPrincipal.GetComponent<EMOpenCloseMotion> ().Open ();
			}
			
		} else {
			
			Debug.Log("error");
		}
	}

	public void prenderInterfaz(){
		panelPrincipal.GetComponent<EMOpenCloseMotion> ().Open ();
	}

	private void cambioFrase(){

		botonSigMensaje.SetActive(false);
		cambiarCamara ();
		// A negative amount with a one-second delay fades the view back in, and prenderInterfaz
		// reopens the panel once the fade completes.
		iTween.CameraFadeTo (iTween.Hash ("amount", -0.5, "delay", 1, "onComplete", "prenderInterfaz", "onCompleteTarget", gameObject));	

		indiceMoraleja++;
		// Wraps around: with 5 messages, index 4 becomes 5 and is reset to 0.
		if(indiceMoraleja > moraleja.Length-1){
			indiceMoraleja = 0;
		}
		mensajeText.text = moraleja[indiceMoraleja];
		autorText.text ="Autor : "+autorList[indiceMoraleja];
		botonSigMensaje.SetActive(true);

	}

	public void compartirMensaje(){
		// The buttons are hidden first so they do not appear in the captured image.
		botonSigMensaje.SetActive(false);
		botonShare.SetActive(false);
		botonCerrar.SetActive(false);
		Application.CaptureScreenshot("imageShare.png");
		path = System.IO.Path.Combine (Application.persistentDataPath, "imageShare.png");
		// The one-second delay gives the capture time to be written before the file at path is
		// opened.
		Invoke ("compartirMensajeAredes",1f);
	}

	/// <summary>
	/// Hands the captured image to the device to share it, and brings the buttons back.
	/// </summary>
	private void compartirMensajeAredes(){
		Application.OpenURL ("file://" + path);
		botonSigMensaje.SetActive(true);
		botonShare.SetActive(true);
		botonCerrar.SetActive(true);
	}

	void FadeComplete () {
		// Removes the full-screen object that iTween uses for camera fades.
		iTween.CameraFadeDestroy();
	}
	
	void Reload(){
		Application.LoadLevel("intro");
	}
}
}
