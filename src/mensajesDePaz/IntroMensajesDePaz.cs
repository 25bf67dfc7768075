/*
 * Intro screen for the messages section: it replaces the banner and explanation with English text
 * when the stored language is "ENGLISH" and otherwise keeps the scene's own text. The buttons only
 * store an action, and accionFinAnimacionOut, invoked afterwards, loads the matching scene.
 */
using UnityEngine;
using MiniJSON;
using UnityEngine.UI;
using Privato;

namespace mensajesDePaz{
public class IntroMensajesDePaz : MonoBehaviour {

	public Text textoBanner;
	public Text textoExplicativo;
	private UserDataVO data;
	private string accionArealizar;
	// Use this for initialization
	void Start () {
		data = SaveSystemUserData.Instance.Data;
		setIdioma();
			}
	
	// Update is called once per frame
	void Update () {	
	}

	private void setIdioma() {
		if (data.idioma == "ENGLISH") {
			textoBanner.text = "MESSAGES OF PEACE";
			textoExplicativo.text = "In this section you’ll be able to find pieces of thoughts from several outstanding people whose lives are considerate as real examples to making this world a peaceful place. Also all their life lessons had backing on their actions.";
		}

	}

	public void cerrarModulo(){
		accionArealizar = "cerrarModulo";
	}

	public void irAMensajesDePaz(){
		accionArealizar = "irAMensajesDePaz";
	}

	public void accionFinAnimacionOut(){

		if (accionArealizar == "cerrarModulo") {
			// A modoEvento of "1" means event mode, which has its own menu scene.
			if(data.modoEvento == "1"){
				Application.LoadLevel("lorvibexMenuScene");
			}else {
				Application.LoadLevel("mainMenuScene");
			}
		}else {
			// Any action other than "cerrarModulo", including none, opens the messages scene.
			Application.LoadLevel("mensajesDePazScene");
		}
	}
}
}
