/*
 * Tests the main menu and the event menu against the local backend. It covers the startup popups
 * and button panels, the version check, marking notifications as seen, retrying after a network
 * error, each exit, the VIP credential download and its offline display, and the return to normal
 * mode after the event ends. MenuPrincipal and MenuEvento build the control through
 * Escenario.Crear and wait frames for the backend replies. MenuEvento also adds the
 * PanelMenu/ButtonShowCredencial child, which the menu finds by path.
 */
using lorvibexMenu;
using mainMenu;
using Privato;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Every child that Crear makes carries an EMOpenCloseMotion, so this can read the open flag of
    /// any UI field.
    /// </summary>
    static bool Abierto(GameObject objeto) { return objeto.GetComponent<EMOpenCloseMotion>().abierto; }

    static ControlMainMenu MenuPrincipal()
    {
        var menu = Escenario.Crear<ControlMainMenu>();
        Escena.Frames(2);
        return menu;
    }

    static ControlLorvibexMenu MenuEvento()
    {
        var menu = Escenario.Crear<ControlLorvibexMenu>();
        Escenario.Hijo(Escenario.Hijo(menu.gameObject, "PanelMenu"), "ButtonShowCredencial");
        Escena.Frames(3);
        return menu;
    }

    [Fact]
    public void ElMenuPrincipalAbreLasBotonerasYSaleConElFundido()
    {
        Escenario.Nuevo(d => d.logeo = "true");
        Escenario.ConServidor();
        var menu = MenuPrincipal();

        Assert.True(Abierto(menu.botonesArriba) && Abierto(menu.botonesAbajo));
        Assert.True(menu.iconoNewNotification.activeSelf && menu.iconoNewNotification.GetComponent<EMSimpleMotion>().reproduciendo);
        Assert.True(Abierto(menu.popupFinEvento));
        // With default data the update popup stays closed and the end-of-event popup opens.
        Assert.False(Abierto(menu.popNeedUpdate));

        menu.verNoticias();
        Escena.Frames(2);
        // The scene change waits for the fade: nothing is loaded after two frames, and the news
        // scene is loaded after 1.1 seconds.
        Assert.Equal("", Application.loadedLevelName);
        Escena.Segundos(1.1f);
        Assert.Equal("timeLineNoticiasScene", Application.loadedLevelName);
    }

    [Fact]
    public void OtraVersionPideActualizarYAbreLaTienda()
    {
        // Version "0.9" does not match what the backend reports, so the update popup opens instead
        // of the buttons. OS "ios" picks the store link that updateApp opens.
        Escenario.Nuevo(d => { d.numVersion = "0.9"; d.OS = "ios"; });
        Escenario.ConServidor();
        var menu = MenuPrincipal();
        Assert.True(Abierto(menu.popNeedUpdate));
        Assert.False(Abierto(menu.botonesArriba));

        menu.updateApp();
        Assert.Equal("https://apps.apple.example/app/peace", Application.ultimaURL);
        Escena.Segundos(0.6f);
        // The app quits about half a second after opening the store link.
        Assert.True(Application.salio);
    }

    [Fact]
    public void VerNotificacionesLasMarcaVistasEnIngles()
    {
        Escenario.Nuevo(d => { d.idioma = "ENGLISH"; d.modoEvento = "1"; });
        Escenario.ConServidor();
        var menu = MenuPrincipal();
        Assert.Equal("NEWS", menu.textoNoticias.text);
        // In event mode "1" the end-of-event popup stays closed, and the texts are in English.
        Assert.False(Abierto(menu.popupFinEvento));

        menu.verNotificaciones();
        Escena.Segundos(1.1f);
        Assert.Equal("playerNotificacionesScene", Application.loadedLevelName);

        Escena.Limpiar();
        menu = MenuPrincipal();
        // A fresh menu no longer shows the new-notification icon, so opening notifications saved
        // them as seen.
        Assert.False(menu.iconoNewNotification.activeSelf);
    }

    [Fact]
    public void UnErrorDeRedReintentaHastaQueResponde()
    {
        Escenario.Nuevo();
        // Nothing listens on this port, so the requests fail. Starting the backend later on the
        // same port lets the same menu, without being recreated, open its buttons within three
        // frames, which shows that it retries.
        int puerto = Escenario.SinServidor();
        var menu = MenuPrincipal();
        Escena.Frames(3);
        Assert.False(Abierto(menu.botonesArriba));

        Escenario.ConServidor(puerto);
        Escena.Frames(3);
        Assert.True(Abierto(menu.botonesArriba));
    }

    [Fact]
    public void LasSalidasDelMenuPrincipal()
    {
        Escenario.Nuevo(d => d.codeValidacion = "123");
        Escenario.ConServidor();
        var menu = MenuPrincipal();
        menu.verDonate();
        Assert.Equal("https://www.harmonybridge.example/donate", Application.ultimaURL);

        menu.cambiarAmodoEvento();
        Escena.Segundos(1.1f);
        Assert.Equal("lorvibexMenuScene", Application.loadedLevelName);

        menu.irAconfigApp();
        Escena.Segundos(1.1f);
        Assert.Equal("loginInterfaceScene", Application.loadedLevelName);
        Escena.Limpiar();
        Assert.Equal("1", SaveSystemUserData.Instance.Data.modoEvento);
        // The saved data keeps modoEvento "1" from cambiarAmodoEvento, and codeValidacion, set to
        // "123" at the start, is now empty.
        Assert.Equal("", SaveSystemUserData.Instance.Data.codeValidacion);

        menu = MenuPrincipal();
        menu.cerraApp();
        Escena.Segundos(1.1f);
        Assert.True(Application.salio);
    }

    [Fact]
    public void UnInvitadoVipRecibeSuCredencialYLaVeSinRed()
    {
        Escenario.Nuevo(d => { d.modoEvento = "1"; d.email = "ana@correo.example"; });
        Escenario.ConServidor();
        var menu = MenuEvento();

        // For a known email the credential image downloads with width 60 and the flag is saved as
        // "true", together with the guest's name and rights; the VIP graphic stays hidden.
        Assert.Equal("true", SaveSystemUserData.Instance.Data.descargoCredencial);
        Assert.Equal(60, menu.rawimage.texture.width);
        Assert.Equal("Ana María Paz Soto", menu.nombreYApellidoVip.text);
        Assert.False(menu.graficaVip.activeSelf);
        Assert.Equal("lunch / almuerzo", menu.textoDerechosVip.text);

        Escena.Limpiar();
        // With no backend, a new menu still shows the saved credential image (height 90) and its
        // show button.
        Escenario.SinServidor();
        menu = MenuEvento();
        Assert.Equal(90, menu.rawimage.texture.height);
        Assert.True(menu.transform.Find("PanelMenu").Find("ButtonShowCredencial").gameObject.activeSelf);
    }

    [Fact]
    public void SinInvitacionOSinRedNoHayCredencial()
    {
        Escenario.Nuevo(d => { d.modoEvento = "1"; d.email = "otro@correo.example"; });
        Escenario.ConServidor();
        var menu = MenuEvento();
        Assert.False(Abierto(menu.panelDescargarCredencial));
        Assert.Null(menu.rawimage.texture);

        Escenario.Nuevo(d => { d.modoEvento = "1"; d.email = "ana@correo.example"; });
        // With no network, even a known email gets no download, and descargoCredencial stays
        // empty.
        Application.internetReachability = NetworkReachability.NotReachable;
        menu = MenuEvento();
        Assert.False(Abierto(menu.panelDescargarCredencial));
        Assert.Equal("", SaveSystemUserData.Instance.Data.descargoCredencial);
    }

    [Fact]
    public void TrasElEventoDonarVuelveAlModoNormal()
    {
        Escenario.Nuevo(d => { d.modoEvento = "1"; d.idioma = "ENGLISH"; d.donateEnglishEventoLorvibex = "Thanks"; d.descargoPrograma = "true"; });
        // A backend event state of "0" means the event has ended, so the event menu opens the end
        // popup with the saved English donate text.
        Escenario.ConServidor().config["app"]["estadoEventoLORVIBEX"] = "0";
        var menu = MenuEvento();
        Assert.True(Abierto(menu.popupFinEvento));
        Assert.Equal("Thanks", menu.textoDonatePopUp.text);

        menu.verDonateWeb();
        Assert.Equal("https://www.harmonybridge.example/donate", Application.ultimaURL);
        Escena.Segundos(1.1f);
        Assert.Equal("mainMenuScene", Application.loadedLevelName);
        Escena.Limpiar();
        Assert.Equal("0", SaveSystemUserData.Instance.Data.modoEvento);
        // Donating returns the app to normal mode: modoEvento becomes "0" and descargoPrograma is
        // cleared.
        Assert.Equal("", SaveSystemUserData.Instance.Data.descargoPrograma);
    }
}
