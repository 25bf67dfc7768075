/*
 * Tests the peace-messages module: routing from the intro, message display and rotation, and
 * screenshot sharing. Pantalla builds the control with seven skybox materials. It also points the
 * main panel's close callback at accionDeCambio on the control, so closing the panel triggers the
 * message change. NuevoMensaje requests a message, closes the panel and waits long enough for that
 * callback and the change to finish.
 */
using System.IO;
using mensajesDePaz;
using UnityEngine;
using Xunit;

public class MensajesDePazTests
{
    static ControlMensajesDePaz Pantalla()
    {
        var control = Escenario.Crear<ControlMensajesDePaz>();
        // Crear leaves non-null fields alone and sets nothing for array fields, so the control
        // itself must supply an array of at least seven slots here.
        for (int i = 0; i < 7; i++) control.myMaterialsSkyBox[i] = new Material();
        var panel = control.panelPrincipal.GetComponent<EMOpenCloseMotion>();
        // Without this wiring, closing the panel would never call accionDeCambio, and the message
        // and skybox would not change.
        panel.destinoAlCerrar = control.gameObject;
        panel.metodoAlCerrar = "accionDeCambio";
        Escena.Frames(2);
        return control;
    }

    static void NuevoMensaje(ControlMensajesDePaz control)
    {
        control.funcionNuevoMensaje();
        control.panelPrincipal.GetComponent<EMOpenCloseMotion>().Close();
        // 1.6 seconds covers the close motion, so accionDeCambio has run by the time the method
        // returns.
        Escena.Segundos(1.6f);
    }

    [Fact]
    public void LaIntroVaALosMensajesOVuelveAlMenu()
    {
        Escenario.Nuevo(d => { d.idioma = "ENGLISH"; d.modoEvento = "1"; });
        var intro = Escenario.Crear<IntroMensajesDePaz>();
        Escena.Frame();
        Assert.Equal("MESSAGES OF PEACE", intro.textoBanner.text);

        intro.irAMensajesDePaz();
        // accionFinAnimacionOut is the step that loads whichever scene irAMensajesDePaz or
        // cerrarModulo chose just before; here it is called directly instead of waiting for the
        // animation.
        intro.accionFinAnimacionOut();
        Assert.Equal("mensajesDePazScene", Application.loadedLevelName);
        intro.cerrarModulo();
        intro.accionFinAnimacionOut();
        Assert.Equal("lorvibexMenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void MuestraLaFraseConSuAutorYCambiaTrasElFundido()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();
        Assert.Equal("La paz comienza con una sonrisa.", control.mensajeText.text);
        Assert.Equal("Autor : Rosa Alba", control.autorText.text);
        Assert.True(control.musicaDeFondo.isPlaying && control.musicaDeFondo.loop);
        Assert.True(control.panelPrincipal.GetComponent<EMOpenCloseMotion>().abierto);

        Material cielo = RenderSettings.skybox;
        NuevoMensaje(control);
        Assert.Equal("Autor : Tomás Ríos", control.autorText.text);
        // Each change of message also swaps the skybox material.
        Assert.NotSame(cielo, RenderSettings.skybox);
        Escena.Segundos(2);
        // Two seconds after the change, the panel is open again.
        Assert.True(control.panelPrincipal.GetComponent<EMOpenCloseMotion>().abierto);

        NuevoMensaje(control);
        NuevoMensaje(control);
        // After three changes the first author is back, so the served messages cycle in a set of
        // three.
        Assert.Equal("Autor : Rosa Alba", control.autorText.text);

        control.cerrarModulo();
        control.accionDeCambio();
        Assert.Equal("mainMenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void CompartirCapturaLaPantallaYLaEntrega()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();
        control.compartirMensaje();
        // While the capture runs, all three buttons are hidden and the PNG already exists in the
        // data folder.
        Assert.False(control.botonShare.activeSelf || control.botonCerrar.activeSelf || control.botonSigMensaje.activeSelf);
        string imagen = Path.Combine(Application.persistentDataPath, "imageShare.png");
        Assert.True(File.Exists(imagen));

        Escena.Segundos(1.1f);
        // About a second later the file URL is opened and the buttons are shown again.
        Assert.Equal("file://" + imagen, Application.ultimaURL);
        Assert.True(control.botonShare.activeSelf && control.botonCerrar.activeSelf && control.botonSigMensaje.activeSelf);
    }
}
