/*
 * Tests the notification player: pages of twelve with next and previous, filtering by type, the
 * detail panel for each type, and retrying when there are no results or no network. Pantalla
 * creates the control, the panel and paginator templates, and the detail panel with three named
 * button children. It points the content's close callback at obtenerNuevasNotificaciones. So
 * paging and filtering reload only after the content closes, which the 0.6-second waits cover.
 */
using System.Collections.Generic;
using System.Linq;
using playerNotificaciones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NotificacionesTests
{
    static ControlPlayerNotificaciones Pantalla()
    {
        var control = Escenario.Crear<ControlPlayerNotificaciones>();
        control.panelNotificacion = Escenario.Crear<PanelNotificacion>("PanelNotificacion").gameObject;
        control.panelPaginador = Escenario.Crear<PanelPaginador>("PanelPaginador").gameObject;
        var detalle = Escenario.Crear<PanleDetalleNotificacion>("PanelDetalle");
        foreach (string boton in new[] { "ButtonCerrar", "ButtonVerLink", "ButtonVerVideo" }) Escenario.Hijo(detalle.gameObject, boton);
        control.panelDetalleNotificacion = detalle.gameObject;
        var contenido = control.miContent.GetComponent<EMOpenCloseMotion>();
        contenido.destinoAlCerrar = control.gameObject;
        contenido.metodoAlCerrar = "obtenerNuevasNotificaciones";
        Escena.Frames(2);
        return control;
    }

    /// <summary>
    /// The templates are separate root objects, so only clones parented under the control are
    /// counted. Single throws unless exactly one paginator clone exists.
    /// </summary>
    static List<PanelNotificacion> Paneles(ControlPlayerNotificaciones control) { return Escenario.Hijos<PanelNotificacion>(control); }
    static PanelPaginador Paginador(ControlPlayerNotificaciones control) { return Escenario.Hijos<PanelPaginador>(control).Single(); }
    static string Primero(ControlPlayerNotificaciones control) { return Paneles(control)[0].textoNotificacion.text; }

    static void Filtrar(ControlPlayerNotificaciones control, string etiqueta)
    {
        var boton = new GameObject("Boton" + etiqueta);
        Escenario.Hijo(boton, "Text", typeof(Text)).GetComponent<Text>().text = etiqueta;
        // Marks the labelled button as touched, so filtrarNotificaciones can read the type from
        // its Text child.
        Escena.Tocar(boton);
        control.filtrarNotificaciones();
        Escena.Segundos(0.6f);
    }

    [Fact]
    public void PaginaDeDoceEnDoceConSiguienteYAnterior()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();

        Assert.Equal(12, Paneles(control).Count);
        PanelNotificacion primero = Paneles(control)[0];
        // The backend serves 30 notices, newest first. Page one starts at Aviso 30, page two at
        // Aviso 18 (30 - 12), and page three holds the remaining 30 - 24 = 6, with no next button.
        Assert.Equal("Aviso 30", primero.textoNotificacion.text);
        Assert.True(primero.imgVideo.activeSelf && !primero.imgLink.activeSelf && !primero.imgInfo.activeSelf);
        Assert.True(Paginador(control).botonNext.activeSelf && !Paginador(control).botonPrev.activeSelf);
        // The control sets the canvas reference width to 800.
        Assert.Equal(800, control.miCanvas.GetComponent<CanvasScaler>().referenceResolution.x);

        Paginador(control).cambiarPagina();
        Escena.Segundos(0.6f);
        Assert.Equal("Aviso 18", Primero(control));
        Assert.True(Paginador(control).botonPrev.activeSelf);

        Paginador(control).cambiarPagina();
        Escena.Segundos(0.6f);
        Assert.Equal(6, Paneles(control).Count);
        Assert.False(Paginador(control).botonNext.activeSelf);

        Paginador(control).cambiarPaginaAnterior();
        Escena.Segundos(0.6f);
        Assert.Equal("Aviso 18", Primero(control));
    }

    [Fact]
    public void SinRestoLaUltimaPaginaNoTieneSiguiente()
    {
        Escenario.Nuevo();
        var servidor = Escenario.ConServidor();
        // Removing six leaves 24, which is exactly two full pages. Page one shows next, and page
        // two holds 12 with no next.
        for (int i = 0; i < 6; i++) servidor.notificaciones.RemoveAt(0);
        var control = Pantalla();
        Assert.True(Paginador(control).botonNext.activeSelf);
        Paginador(control).cambiarPagina();
        Escena.Segundos(0.6f);
        Assert.Equal(12, Paneles(control).Count);
        Assert.False(Paginador(control).botonNext.activeSelf);
    }

    [Fact]
    public void ElFiltroRecargaLaPrimeraPaginaConEseTipo()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();
        Paginador(control).cambiarPagina();
        Escena.Segundos(0.6f);

        Filtrar(control, "VIDEO");
        // Ten notices have the video type, all fitting on one page, and the video filter mark is
        // shown. Filtering with ALL then reloads page one starting at Aviso 30.
        Assert.Equal(10, Paneles(control).Count);
        Assert.All(Paneles(control), p => Assert.True(p.imgVideo.activeSelf));
        Assert.False(Paginador(control).botonNext.activeSelf);
        Assert.True(control.marcaBotonVideo.activeSelf);

        Filtrar(control, "ALL");
        Assert.Equal("Aviso 30", Primero(control));
        Assert.True(Paginador(control).botonNext.activeSelf);
    }

    [Fact]
    public void ElDetalleMuestraElBotonSegunElTipoYElEnlace()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();
        Transform detalle = control.panelDetalleNotificacion.transform;
        bool Ver(string boton) { return detalle.Find(boton).gameObject.activeSelf; }
        // Page one lists ids 30 down to 19, so id 28 sits at index 2.
        PanelNotificacion Aviso(int id) { return Paneles(control)[30 - id]; }

        Aviso(28).mostroDetalleNotificacion();
        // A link notice shows only the link button, a video notice only the video button, and
        // notice 27 shows neither.
        Assert.True(Ver("ButtonVerLink") && !Ver("ButtonVerVideo"));
        Assert.Equal("Detalle del aviso 28", detalle.GetComponent<PanleDetalleNotificacion>().textoDetalleNotificacion.text);
        Assert.True(control.panelDetalleNotificacion.GetComponent<EMOpenCloseMotion>().abierto);
        detalle.GetComponent<PanleDetalleNotificacion>().irAwebContent();
        Assert.Equal("https://www.harmonybridge.example/nota28", Application.ultimaURL);

        Aviso(30).mostroDetalleNotificacion();
        Assert.True(Ver("ButtonVerVideo") && !Ver("ButtonVerLink"));
        Aviso(27).mostroDetalleNotificacion();
        Assert.True(!Ver("ButtonVerVideo") && !Ver("ButtonVerLink"));
    }

    [Fact]
    public void SinResultadosOSinRedSePuedeReintentar()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = Pantalla();
        Filtrar(control, "OTRO");
        Assert.Empty(Paneles(control));
        // A type with no matches leaves no panels, shows try-again and hides the loading icon; a
        // failed request ends the same way.
        Assert.True(control.botonTryAgain.activeSelf && !control.iconoLoading.activeSelf);

        Escenario.Nuevo(d => d.modoEvento = "1");
        Escenario.SinServidor();
        control = Pantalla();
        Assert.True(control.botonTryAgain.activeSelf && !control.iconoLoading.activeSelf);
        control.cerrarPlayerNotificaciones();
        // Closing goes to the event menu because modoEvento is "1".
        Assert.Equal("lorvibexMenuScene", Application.loadedLevelName);
    }
}
