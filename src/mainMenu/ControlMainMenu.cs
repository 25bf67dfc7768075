using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Privato;
namespace mainMenu
{
    public class ControlMainMenu : MonoBehaviour
    {

		//objetos
		public GameObject iconoNewNotification;

		//textos
		public Text textoNoticias;
		public Text textoMensajesDePaz;
		public Text textoAbout;
		public Text textoMoreInfoAbout;
		public Text textoBannerAbout;
		public Text textoBotonAbout;
		public Text textoNeedUpdate;
		public Text textoChangeMode;
		public Text textoIrConfig;

		//popups y botneras
		public GameObject botonesArriba;
		public GameObject botonesAbajo;
		public GameObject popNeedUpdate;
		public GameObject popupFinEvento;

		//variables info
		private string numVersionConfigApp;
		private string twitterConfigApp;
		private string noticiasConfigApp;
		private string donateConfigApp;
		private string facebookConfigApp;
		private string estadoEventoLORVIBEX;
		private string urlCredencialEventoLORVIBEX;
		private string nombresInvitadosVIP;
		private string apellidosInvitadosVIP;
		private string nivelInvitadosVIP;
        private string ultimoIdNotificacion;

		//varibales ayuda
		private string nextScene;
        private string urlAppStore;
        private string urlPlayStore;
        private UserDataVO data;

        void Start()
        {
			iTween.CameraFadeAdd ();
			iTween.CameraFadeFrom(iTween.Hash ("amount", 0.5));
            data = SaveSystemUserData.Instance.Data;
			setIdioma ();
            iconoNewNotification.SetActive(false);
			comenzarGetConfigApp (data.urlBase + "/motor.php");
        }

        void Update()
        {
            
        }

		private void setIdioma()
		{
			if (data.idioma == "ENGLISH") {
				textoNoticias.text = "NEWS";
				textoMensajesDePaz.text = "MESSAGES OF PEACE";
				textoAbout.text = "The Harmony Bridge Trust (HBT) is an international non-sectarian, non-partisan, nonprofit organization, which promotes an innovative, values-based approach to peacebuilding, guided by the vision of One Family under God.  HBT engages and organizes a global network of public and private-sector partners who develop community, national, and regional peace building models as the foundation for ethical and cohesive societies.";
				textoMoreInfoAbout.text = "For more information visit our website";
				textoBannerAbout.text = "WHAT IS OUR MISSION";
				textoBotonAbout.text = textoBannerAbout.text;
				textoNeedUpdate.text = "In order to keep enjoying this aplication, you need to update it pressing 'UPDATE'";
				textoChangeMode.text = "If you’d like to know more about the different activities and events that are curently taking place, press 'YES' and then go 'Convention Mode'";
				textoIrConfig.text = "If you’d like to change  language configuration, country or e-mail from your device, press 'Config'";
			}
			
		}

		private void comenzarGetConfigApp(String URL)
		{
			Invoke ("reintentarGetConfigApp", 14f);
			WWWForm form = new WWWForm ();
			form.AddField ("metodo", "getConfigApp");
			form.AddField ("idioma", data.idioma);
			form.AddField ("email" ,data.email);
			form.AddField ("pais" ,data.pais);
			WWW www = new WWW (URL, form);
			StartCoroutine (getConfigApp (www));
		}

		IEnumerator getConfigApp(WWW www)
		{
			yield return www;
			if (www.error == null) {
				CancelInvoke("reintentarGetConfigApp");
				var jsonObject = MiniJSON.Json.Deserialize (www.text) as Dictionary<string, object>;
				data.twitterConfigApp = (string)(jsonObject ["twitterConfigApp"]);
				data.noticiasConfigApp = (string)(jsonObject ["noticiasConfigApp"]);
				donateConfigApp = (string)(jsonObject ["donateConfigApp"]);
				facebookConfigApp = (string)(jsonObject ["facebookConfigApp"]);
				estadoEventoLORVIBEX = (string)(jsonObject ["estadoEventoLORVIBEX"]);
				numVersionConfigApp = (string)(jsonObject ["numVersionConfigApp"]);
                ultimoIdNotificacion = (string)(jsonObject["idNotificacion"]);
                if(data.ultimoIdNotificacion != ultimoIdNotificacion)
                {
                    iconoNewNotification.SetActive(true);
                    iconoNewNotification.GetComponent<EMSimpleMotion>().PlayMotion();
                }

                if (numVersionConfigApp == data.numVersion) {
					if (estadoEventoLORVIBEX == "1" && data.modoEvento == "0") {
						popupFinEvento.GetComponent<EMOpenCloseMotion> ().Open ();
					}
					botonesArriba.GetComponent<EMOpenCloseMotion> ().Open ();
					botonesAbajo.GetComponent<EMOpenCloseMotion> ().Open ();
				} else {
					urlAppStore = (string)(jsonObject ["urlAppStore"]);
					urlPlayStore = (string)(jsonObject ["urlPlayStore"]);
					popNeedUpdate.GetComponent<EMOpenCloseMotion> ().Open ();
				}
				
			} else {
				Debug.Log ("error");
				CancelInvoke("reintentarGetConfigApp");
				reintentarGetConfigApp ();
			}
			StopCoroutine ("getConfigApp");
		}

		public void reintentarGetConfigApp()
		{
			comenzarGetConfigApp (data.urlBase + "/motor.php");
			Debug.Log ("nuevointento");
		}

		public void cerraApp()
		{
			nextScene = "quit";
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
		}

		public void cerraAppRapido()
		{
			Application.Quit ();
		}

		public void updateApp()
		{
			if (data.OS == "ios") {
				Application.OpenURL(urlAppStore);
			} else {
				Application.OpenURL(urlPlayStore);
			}
			Invoke ("cerraAppRapido", 0.5f);
		}

		public void verVideos()
		{
			nextScene = "PlayerVideoScene";
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
		}

        public void verNotificaciones()
        {
            data.ultimoIdNotificacion = ultimoIdNotificacion;
            SaveSystemUserData.Instance.Save();
            nextScene = "playerNotificacionesScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

		public void verMensajesDePaz()
		{
			nextScene = "introMensajesDePaz";
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
		}

		public void verNoticias()
		{
			nextScene = "timeLineNoticiasScene";
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
		}

		public void verDonate()
		{
			Application.OpenURL (donateConfigApp);
		}

		public void verFacebook()
		{
			
			Application.OpenURL (facebookConfigApp);
		}

		public void verSitioWebOficial()
		{
			
			Application.OpenURL ("https://www.harmonybridge.example/");
		}

		public void verTimeLineTwitter()
		{
			nextScene = "timeLineTwitterScene";
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
			GetComponent<EMOpenCloseMotion> ().Close ();
		}

		public void cambiarAmodoEvento ()
		{
			data.modoEvento = "1";
			nextScene = "lorvibexMenuScene";
            SaveSystemUserData.Instance.Save();
			iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
		}

		public void irAconfigApp()
		{
            data.codeValidacion = String.Empty;
			data.nombresParticipante = String.Empty;
			data.apellidosParticipante = String.Empty;
			data.nivelVipParticipante = String.Empty;
			data.idEvento = String.Empty;
			data.descargoCredencial = String.Empty;
			data.descargoPrograma = String.Empty;
            data.nombreDiaList = new ArrayList();
            data.programaDiaList = new ArrayList();
            nextScene = "loginInterfaceScene";
            SaveSystemUserData.Instance.Save();
            iTween.CameraFadeTo(iTween.Hash ("amount", 0.7, "onComplete", "irAescena", "onCompleteTarget", gameObject));
			GetComponent<EMOpenCloseMotion> ().Close ();
		}

		public void irAescena()
		{
			if (nextScene != "quit") {
				Application.LoadLevel (nextScene);			
			} else {
				Application.Quit();
			}
		}

    }
}
