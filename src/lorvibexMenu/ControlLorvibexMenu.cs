/*
 * Start shows any credential already saved and then posts a config request. The response drives
 * the notification badge, the version check and the event branch. A match opens the menu buttons,
 * and an active event may fetch and save a VIP credential image. A version mismatch instead offers
 * a store update. Each navigation method sets nextScene before starting a fade whose completion
 * calls irAescena. It also writes flags such as modoEvento to the saved data, and ControlInicio
 * reads those on the next launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiniJSON;
using Privato;

namespace lorvibexMenu
{
    /// <summary>
    /// Event menu controller: fetches app config from motor.php, gates the menu on version match and
    /// event state, and routes scene changes through a camera fade that ends in irAescena.
    /// </summary>
    public class ControlLorvibexMenu : MonoBehaviour
    {

        public GameObject iconoNewNotification, panelDescargarCredencial;

        public Text textoNoticias, textoMensajesDePaz, textoNeedUpdate, textoDonatePopUp, textoIrConfig, nombreYApellidoVip;

        public Text textoDerechosVip;

        public GameObject graficaVip, graficaVipAlmuerzo;

        string modoEvento = "1";

        string numVersionConfigApp, twitterConfigApp, noticiasConfigApp, facebookConfigApp, donateConfigApp;

        string estadoEventoLORVIBEX, urlCredencialEventoLORVIBEX, nombresInvitadosVIP, apellidosInvitadosVIP, nivelInvitadosVIP, ultimoIdNotificacion;

        public RawImage rawimage;

        public GameObject botonesArriba, botonesAbajo, popNeedUpdate, popupFinEvento;

        string nextScene, urlAppStore, urlPlayStore;

        /// <summary>
        /// The instance created here is replaced in Start by the one held by SaveSystemUserData.
        /// </summary>
        UserDataVO data = new UserDataVO();

        void Start()
        {
            iTween.CameraFadeAdd();
            // The camera starts half dimmed and fades to clear, matching the 0.7 fade used when
            // leaving.
            iTween.CameraFadeFrom(iTween.Hash("amount", 0.5f));

            data = SaveSystemUserData.Instance.Data;
            setIdioma();
            iconoNewNotification.SetActive(false);
            // Stays hidden until OnLoadCredencial has a saved image to show.
            transform.Find("PanelMenu").Find("ButtonShowCredencial").gameObject.SetActive(false);

            if (data.descargoCredencial == "true")
            {
                OnLoadCredencial();
            }

            comenzarGetConfigApp(data.urlBase + "/motor.php");

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Only "ENGLISH" rewrites these labels. Any other value keeps the texts set in the scene,
        /// and the donation popup text is handled separately.
        /// </summary>
        void setIdioma()
        {


            if (data.idioma == "ENGLISH")
            {
                textoNoticias.text = "NEWS";
                textoMensajesDePaz.text = "MESSAGES OF PEACE";
                textoNeedUpdate.text = "In order to keep enjoying this aplication, you need to update it pressing 'UPDATE'";
                textoIrConfig.text = "If you’d like to change  language configuration, country or e-mail from your device, press 'Config'";

            }


        }

        void comenzarGetConfigApp(string URL)
        {

            // Acts as a timeout: if no answer arrives within 14 seconds, the request is started
            // again. A finished request cancels it.
            Invoke("reintentarGetConfigApp", 14.0f);

            WWWForm form = new WWWForm();
            form.AddField("metodo", "getConfigApp");
            form.AddField("idioma", data.idioma);
            form.AddField("email", data.email);
            form.AddField("pais", data.pais);

            WWW www = new WWW(URL, form);

            StartCoroutine(getConfigApp(www));

        }

        IEnumerator getConfigApp(WWW www)
        {

            // Suspends the coroutine until the request completes, successfully or with an error.
            yield return www;
            if (www.error == null)
            {

                CancelInvoke("reintentarGetConfigApp");

                // Each key read below is cast straight to string, so the response must contain it
                // or the indexer throws.
                var dict = Json.Deserialize(www.text) as Dictionary<string, object>;

                data.twitterConfigApp = (string)dict["twitterConfigApp"];
                data.noticiasConfigApp = (string)dict["noticiasConfigApp"];
                donateConfigApp = (string)dict["donateConfigApp"];
                facebookConfigApp = (string)dict["facebookConfigApp"];

                estadoEventoLORVIBEX = (string)dict["estadoEventoLORVIBEX"];

                numVersionConfigApp = (string)dict["numVersionConfigApp"];
                ultimoIdNotificacion = (string)dict["idNotificacion"];

                // Shows the badge whenever the latest id differs from the last one the user
                // opened. verNotificaciones stores that id.
                if (data.ultimoIdNotificacion != ultimoIdNotificacion)
                {
                    iconoNewNotification.SetActive(true);
                    iconoNewNotification.GetComponent<EMSimpleMotion>().PlayMotion();
                }

                // The menu buttons open only when the server version equals the stored version
                // string. Any mismatch leads to the update popup.
                if (numVersionConfigApp == data.numVersion)
                {


                    if (estadoEventoLORVIBEX == "1")
                    {
                        urlCredencialEventoLORVIBEX = (string)dict["urlCredencialEventoLORVIBEX"];
                        nombresInvitadosVIP = (string)dict["nombresInvitadosVIP"];
                        apellidosInvitadosVIP = (string)dict["apellidosInvitadosVIP"];
                        nivelInvitadosVIP = (string)dict["nivelInvitadosVIP"];
                        data.donateEnglishEventoLorvibex = (string)dict["donateEnglishEventoLorvibex"];
                        data.donateSpanishEventoLorvibex = (string)dict["donateSpanishEventoLorvibex"];

                        // Runs only while no credential has been downloaded. Once OnSave sets
                        // descargoCredencial to "true", later responses leave the participant
                        // fields alone.
                        if (string.IsNullOrEmpty(data.descargoCredencial))
                        {
                            data.nombresParticipante = nombresInvitadosVIP;
                            data.apellidosParticipante = apellidosInvitadosVIP;
                            data.nivelVipParticipante = nivelInvitadosVIP;

                            // A name of "none" means this user gets no credential, so nothing is
                            // downloaded.
                            if (nombresInvitadosVIP != "none")
                            {
                                cargarCredencial();
                            }

                        }
                    }
                    else
                    {
                        // When the event is not active but the user is still in event mode, the
                        // closing popup shows the donation text in the user's language. That text
                        // comes from data as set while the event was active.
                        if (data.modoEvento == "1")
                        {
                            if (data.idioma == "ENGLISH")
                            {
                                textoDonatePopUp.text = data.donateEnglishEventoLorvibex;
                            }
                            else
                            {
                                textoDonatePopUp.text = data.donateSpanishEventoLorvibex;
                            }
                            popupFinEvento.GetComponent<EMOpenCloseMotion>().Open();
                        }
                    }

                    botonesArriba.GetComponent<EMOpenCloseMotion>().Open();
                    botonesAbajo.GetComponent<EMOpenCloseMotion>().Open();


                }
                else
                {
                    urlAppStore = (string)dict["urlAppStore"];
                    urlPlayStore = (string)dict["urlPlayStore"];

                    popNeedUpdate.GetComponent<EMOpenCloseMotion>().Open();

                }


            }
            else
            {
                // An error cancels the pending timeout and immediately starts a new request, which
                // schedules a fresh timeout. Repeated failures therefore keep retrying.
                Debug.Log("error");
                CancelInvoke("reintentarGetConfigApp");
                reintentarGetConfigApp();
            }

            StopCoroutine("getConfigApp");
        }

        public void reintentarGetConfigApp()
        {
            comenzarGetConfigApp(data.urlBase + "/motor.php");
            Debug.Log("nuevointento");
        }



        /// <summary>
        /// Quitting goes through the same fade: irAescena treats nextScene "quit" as a request to
        /// close the app.
        /// </summary>
        public void cerraApp()
        {
            nextScene = "quit";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

        public void cerraAppRapido()
        {
            Application.Quit();
        }

        public void updateApp()
        {
            // Only the exact value "ios" opens the App Store link. Every other OS value gets the
            // Play Store link, which is null until a mismatch response has set it.
            if (data.OS == "ios")
            {
                Application.OpenURL(urlAppStore);
            }
            else
            {
                Application.OpenURL(urlPlayStore);
            }
            // The half-second delay lets the store link open before the app quits.
            Invoke("cerraAppRapido", 0.5f);


        }

        void cargarCredencial()
        {
            panelDescargarCredencial.GetComponent<EMOpenCloseMotion>().Open();
            OnSave();


        }

        /// <summary>
        /// On success, the image is written to credencial.dat, the flag is set, the data is saved
        /// and the credential is displayed. On failure, only the panel closes. The flag stays
        /// empty, so the next active-event response tries again.
        /// </summary>
        public void OnSave()
        {
            string url = "http://www.eventhost.example/credencialLORVIBEX/credencialImg.jpg";
            ImageManager.Instance.RequestSprite(url, delegate (Sprite sprite)
            {
                if (sprite != null)
                {
                    ImageManager.Instance.SaveTexture(sprite.texture, "credencial.dat");
                    data.descargoCredencial = "true";
                    SaveSystemUserData.Instance.Save();
                    panelDescargarCredencial.GetComponent<EMOpenCloseMotion>().Close();
                    OnLoadCredencial();
                }
                else
                {
                    panelDescargarCredencial.GetComponent<EMOpenCloseMotion>().Close();
                }
            });
        }

        public void OnLoadCredencial()
        {
            // Reads the file written by OnSave, so this must run only after descargoCredencial is
            // "true".
            rawimage.texture = textureFromSprite(ImageManager.Instance.LoadSprite("credencial.dat"));

            transform.Find("PanelMenu").Find("ButtonShowCredencial").gameObject.SetActive(true);

            nombreYApellidoVip.text = data.nombresParticipante + " " + data.apellidosParticipante;

            // Level "1" shows the lunch graphic and text. Any other level keeps the plain VIP
            // graphic and hides the lunch one.
            if (data.nivelVipParticipante == "1")
            {
                graficaVip.SetActive(false);
                textoDerechosVip.text = "lunch / almuerzo";
            }
            else
            {
                graficaVipAlmuerzo.SetActive(false);
            }
        }

        /// <summary>
        /// Returns a texture holding just the sprite's pixels. For example, a 128x64 sprite inside
        /// a 512-wide atlas gets a new 128x64 texture copied from its textureRect.
        /// </summary>
        public static Texture2D textureFromSprite(Sprite sprite)
        {
            // Only the width is compared. When it matches, the sprite's own texture is returned
            // without copying.
            if (sprite.rect.width != sprite.texture.width)
            {
                Texture2D newText = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
                Color[] newColors = sprite.texture.GetPixels((int)sprite.textureRect.x,
                                                             (int)sprite.textureRect.y,
                                                             (int)sprite.textureRect.width,
                                                             (int)sprite.textureRect.height);
                newText.SetPixels(newColors);
                newText.Apply();
                return newText;
            }
            else
            {
                return sprite.texture;
            }
        }

        public void verVideos()
        {
            nextScene = "PlayerVideoScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

        public void verNotificaciones()
        {

            // Marks the newest notification as seen before leaving, so the badge stays hidden on
            // the next config fetch.
            data.ultimoIdNotificacion = ultimoIdNotificacion;
            SaveSystemUserData.Instance.Save();

            nextScene = "playerNotificacionesScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

        public void verMensajesDePaz()
        {
            nextScene = "introMensajesDePaz";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

        public void verNoticias()
        {
            nextScene = "timeLineNoticiasScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
        }

        public void verDonate()
        {
            // verDonateWeb opens the same link but also leaves event mode.
            Application.OpenURL(donateConfigApp);
        }

        public void verFacebook()
        {
            Application.OpenURL(facebookConfigApp);
        }

        public void verTimeLineTwitter()
        {
            nextScene = "timeLineTwitterScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
            GetComponent<EMOpenCloseMotion>().Close();

        }


        public void verDonateWeb()
        {
            Application.OpenURL(donateConfigApp);
            cambiarAmodoNormal();
        }

        /// <summary>
        /// Setting modoEvento to "0" makes ControlInicio choose mainMenuScene on later launches.
        /// The participant and credential fields are cleared so no old credential is shown.
        /// </summary>
        public void cambiarAmodoNormal()
        {
            data.modoEvento = "0";

            data.nombresParticipante = string.Empty;
            data.apellidosParticipante = string.Empty;
            data.nivelVipParticipante = string.Empty;

            data.idEvento = string.Empty;
            data.descargoCredencial = string.Empty;
            data.descargoPrograma = string.Empty;
            data.nombreDiaList = new ArrayList();
            data.programaDiaList = new ArrayList();

            SaveSystemUserData.Instance.Save();

            nextScene = "mainMenuScene";
            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));



        }

        /// <summary>
        /// Also clears the validation code and opens the login screen, but leaves modoEvento as it
        /// is.
        /// </summary>
        public void irAconfigApp()
        {

            data.codeValidacion = string.Empty;

            data.nombresParticipante = string.Empty;
            data.apellidosParticipante = string.Empty;
            data.nivelVipParticipante = string.Empty;

            data.idEvento = string.Empty;
            data.descargoCredencial = string.Empty;
            data.descargoPrograma = string.Empty;
            data.nombreDiaList = new ArrayList();
            data.programaDiaList = new ArrayList();

            // The data is saved before the fade starts, so the cleared fields persist even though
            // the scene changes only when the fade finishes.
            nextScene = "loginInterfaceScene";
            SaveSystemUserData.Instance.Save();

            iTween.CameraFadeTo(iTween.Hash("amount", 0.7f, "onComplete", "irAescena", "onCompleteTarget", gameObject));
            GetComponent<EMOpenCloseMotion>().Close();



        }

        /// <summary>
        /// Called by iTween when a fade completes. It uses whatever nextScene the last navigation
        /// method set.
        /// </summary>
        public void irAescena()
        {
            if (nextScene != "quit")
            {
                Application.LoadLevel(nextScene);
            }
            else
            {
                Application.Quit();
            }
        }
    }
}
