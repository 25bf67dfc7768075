/*
 * A serializable record of the user's settings and downloaded state; the login screen writes pais
 * and logeo, then reads modoEvento to pick the menu scene.
 */
using System;
using System.Collections;

/// <summary>
/// The user's data, saved on the device by SaveSystemUserData; the defaults are the app's settings.
/// </summary>
[Serializable]
public class UserDataVO
{
    /// <summary>
    /// Static, so it is not one of the fields saved with each instance.
    /// </summary>
    public static string filename = "userData.dat";

    /// <summary>
    /// Set to "true" when a country is chosen on the login screen.
    /// </summary>
    public string logeo = string.Empty;
    /// <summary>
    /// Compared as text: "1" sends the login screen to lorvibexMenuScene, any other value to
    /// mainMenuScene.
    /// </summary>
    public string modoEvento = "0";
    public string idDevice = string.Empty;
    public string pais = string.Empty;
    public string email = string.Empty;
    public string idioma = string.Empty;
    public string urlBase = "http://newsapp.example/phpPruebaUnity";
    public string numVersion = "1.0";
    public string OS = "android";
    public string descargoCredencial = string.Empty;
    public string descargoPrograma = string.Empty;
    public string twitterConfigApp = string.Empty;
    public string noticiasConfigApp = string.Empty;
    public string ultimoIdNotificacion = string.Empty;
    public string donateEnglishEventoLorvibex = string.Empty;
    public string donateSpanishEventoLorvibex = string.Empty;
    public string nombresParticipante = string.Empty;
    public string apellidosParticipante = string.Empty;
    public string nivelVipParticipante = string.Empty;
    public string idEvento = string.Empty;
    public string codeValidacion = string.Empty;
    public string urlwebContent = string.Empty;
    public string escenaAnterior = string.Empty;
    public ArrayList nombreDiaList = new ArrayList();
    public ArrayList programaDiaList = new ArrayList();
}
