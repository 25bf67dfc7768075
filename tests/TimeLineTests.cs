/*
 * Tests the news timeline, the Twitter timeline, the latest-tweet banner and the video list, each
 * fed by the test server that `Escenario` starts or withholds. `PantallaNoticias` and
 * `PantallaTweets` build a controller plus a template panel whose named children the helper `Hijo`
 * later finds by name, then run four frames so the controller can download and create its panels
 * under itself. Tests then check the created panels, their images, their response to screen
 * orientation, and the URL recorded in `Application.ultimaURL` when a panel is opened. Scene time
 * is advanced with `Escena` to test double taps and the banner's close and retry timings.
 */
using System.Linq;
using timeLineNoticias;
using timeLineTwitter;
using ultimoTweet;
using UnityEngine;
using UnityEngine.UI;
using VideoInterface;
using Xunit;

public class TimeLineTests
{
    /// <summary>
    /// Base of the news feed URL; appending `noticias.php` selects a feed with three items,
    /// `noticiasEvento.php` one with none.
    /// </summary>
    const string Noticias = "http://www.newsapp.example/phpNewsApp/";

    /// <summary>
    /// The child names must match those passed to `Hijo`; the four frames give the download time to
    /// finish before panels are counted.
    /// </summary>
    static ControlTimeLineNoticias PantallaNoticias()
    {
        var control = Escenario.Crear<ControlTimeLineNoticias>();
        var plantilla = Escenario.Crear<PanelNoticia>("PanelNoticia").gameObject;
        Escenario.Hijo(plantilla, "TextTitulo", typeof(Text));
        Escenario.Hijo(plantilla, "TextContenido", typeof(Text));
        Escenario.Hijo(plantilla, "RawImage", typeof(RawImage));
        control.panelNoticia = plantilla;
        Escena.Frames(4);
        return control;
    }

    static ControlTimeLineTwitter PantallaTweets()
    {
        var control = Escenario.Crear<ControlTimeLineTwitter>();
        var plantilla = Escenario.Crear<PanelTweet>("PanelTweet").gameObject;
        Escenario.Hijo(plantilla, "TextTweet", typeof(Text));
        control.panelTweet = plantilla;
        Escena.Frames(4);
        return control;
    }

    /// <summary>
    /// `Transform.Find` returns null when no child has that name, so a misspelt name fails here
    /// with a null reference rather than an assertion.
    /// </summary>
    static T Hijo<T>(Component panel, string nombre) { return panel.transform.Find(nombre).GetComponent<T>(); }

    [Fact]
    public void LasNoticiasTraenSuFotoYSeAbrenConDobleToque()
    {
        Escenario.Nuevo(d => d.noticiasConfigApp = Noticias + "noticias.php");
        Escenario.ConServidor();
        var control = PantallaNoticias();

        var paneles = Escenario.Hijos<PanelNoticia>(control);
        Assert.Equal(3, paneles.Count);
        Assert.Equal("Foro mundial de paz", Hijo<Text>(paneles[0], "TextTitulo").text);
        Assert.Equal("Abrimos una oficina regional.", Hijo<Text>(paneles[1], "TextContenido").text);
        // The first item's image arrives 32 pixels wide; the second item has no image, so its
        // texture stays null.
        Assert.Equal(32, Hijo<RawImage>(paneles[0], "RawImage").texture.width);
        Assert.Null(Hijo<RawImage>(paneles[1], "RawImage").texture);

        // Two calls two frames apart count as a double tap and open the item's URL; the next test
        // shows that one second apart opens nothing.
        paneles[1].verDetalleTweet();
        Escena.Frames(2);
        paneles[1].verDetalleTweet();
        Assert.Equal("https://www.harmonybridge.example/noticias/sede", Application.ultimaURL);
    }

    [Fact]
    public void DosToquesLentosNoAbrenNada()
    {
        Escenario.Nuevo(d => d.noticiasConfigApp = Noticias + "noticias.php");
        Escenario.ConServidor();
        var panel = Escenario.Hijos<PanelNoticia>(PantallaNoticias())[0];
        Escena.Segundos(1);
        panel.verDetalleTweet();
        Escena.Segundos(1);
        panel.verDetalleTweet();
        Assert.Null(Application.ultimaURL);
    }

    [Fact]
    public void LasNoticiasSiguenLaOrientacion()
    {
        Escenario.Nuevo(d => d.noticiasConfigApp = Noticias + "noticias.php");
        Escenario.ConServidor();
        var control = PantallaNoticias();
        var panel = Escenario.Hijos<PanelNoticia>(control)[0];
        Assert.True(Hijo<Text>(panel, "TextContenido").enabled);
        Assert.Equal(800, control.miCanvas.GetComponent<CanvasScaler>().referenceResolution.x);

        // One frame after switching to portrait, the portrait panel is shown, titles drop to size
        // 22, the content text is hidden and the reference width goes from 800 to 450.
        Screen.orientation = ScreenOrientation.Portrait;
        Escena.Frame();
        Assert.True(control.PanelPortrait.activeSelf);
        Assert.Equal(22, Hijo<Text>(panel, "TextTitulo").fontSize);
        Assert.False(Hijo<Text>(panel, "TextContenido").enabled);
        Assert.Equal(450, control.miCanvas.GetComponent<CanvasScaler>().referenceResolution.x);
    }

    [Fact]
    public void NoticiasVaciasOSinRedSePuedeReintentarYCerrar()
    {
        // An empty feed shows the retry button and hides the loading icon, creating no panels.
        Escenario.Nuevo(d => d.noticiasConfigApp = Noticias + "noticiasEvento.php");
        Escenario.ConServidor();
        var control = PantallaNoticias();
        Assert.True(control.botonTryAgain.activeSelf && !control.iconoLoading.activeSelf);
        Assert.Empty(Escenario.Hijos<PanelNoticia>(control));

        // With no server at all the retry button also appears, and closing the timeline loads
        // `mainMenuScene`.
        Escenario.Nuevo(d => d.noticiasConfigApp = Noticias + "noticias.php");
        Escenario.SinServidor();
        control = PantallaNoticias();
        Assert.True(control.botonTryAgain.activeSelf);
        control.cerrarControlTimeLine();
        Assert.Equal("mainMenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void ElTimelineDejaFueraLasRespuestas()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = PantallaTweets();

        var paneles = Escenario.Hijos<PanelTweet>(control);
        // Exactly these two texts, in this order, are expected from the timeline feed, a retweet
        // among them.
        Assert.Equal(new[] { "Comienza el foro de paz", "RT @fundador: Una sola familia" }, paneles.Select(p => Hijo<Text>(p, "TextTweet").text));
        // The date is shown exactly as the feed gives it, in Twitter's raw format.
        Assert.Equal("Mon Aug 03 10:00:00 +0000 2026", paneles[0].fechaTweet.text);
        Assert.Equal(48, paneles[0].imagenTweet.texture.width);
        Assert.Equal(73, paneles[1].imagenTweet.texture.width);

        // Two calls with no frame between them also count as a double tap.
        paneles[0].verDetalleTweet();
        paneles[0].verDetalleTweet();
        Assert.Equal("https://twitter.com/SampleAccount/status/1234567890123456789", Application.ultimaURL);
    }

    [Fact]
    public void ElTimelineSigueLaOrientacion()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var control = PantallaTweets();
        var panel = Escenario.Hijos<PanelTweet>(control)[0];
        Assert.Equal(24, Hijo<Text>(panel, "TextTweet").fontSize);
        Assert.True(panel.fechaTweet.enabled);

        // In portrait the tweet text drops from 24 to 22 and the date is hidden.
        Screen.orientation = ScreenOrientation.Portrait;
        Escena.Frame();
        Assert.Equal(22, Hijo<Text>(panel, "TextTweet").fontSize);
        Assert.False(panel.fechaTweet.enabled);
    }

    [Fact]
    public void ElBannerMuestraUnTweetYSeCierraALosDiezSegundos()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var banner = Escenario.Crear<UltimoTweet>();
        Escena.Frames(4);
        var panel = banner.miPanelUltimoTweet.GetComponent<EMOpenCloseMotion>();

        Assert.Equal("Hoy: mesas de diálogo", banner.textoTweet.text);
        Assert.Equal(73, banner.imagenTweet.texture.width);
        Assert.True(panel.abierto);
        // A single call on the banner is enough to open the tweet, unlike the timeline panels.
        banner.verDetalleTweet();
        Assert.Equal("https://twitter.com/SampleAccount/status/9223372036854775001", Application.ultimaURL);
        // At 9.5 seconds the banner is still open; after 0.6 more (10.1 in all) it has closed.
        Escena.Segundos(9.5f);
        Assert.True(panel.abierto);
        Escena.Segundos(0.6f);
        Assert.False(panel.abierto);
    }

    [Fact]
    public void ElBannerReintentaALosDoceSegundosYSeCierraAMano()
    {
        Escenario.Nuevo();
        // The port is kept so the server can come up on the same address after the banner's first
        // request has failed.
        int puerto = Escenario.SinServidor();
        var banner = Escenario.Crear<UltimoTweet>();
        Escena.Frames(4);
        Escenario.ConServidor(puerto);
        // At 11.5 seconds nothing has been shown yet; one second later the retry has succeeded and
        // the panel is open.
        Escena.Segundos(11.5f);
        Assert.Equal("", banner.textoTweet.text);
        Escena.Segundos(1);
        Assert.True(banner.miPanelUltimoTweet.GetComponent<EMOpenCloseMotion>().abierto);

        banner.cerrarManual();
        Assert.False(banner.miPanelUltimoTweet.GetComponent<EMOpenCloseMotion>().abierto);
    }

    [Fact]
    public void ElBannerSinTweetsQueMostrarReintenta()
    {
        Escenario.Nuevo();
        var servidor = Escenario.ConServidor();
        // Removing element 1 of the banner's feed, the tweet it otherwise shows, leaves nothing to
        // show; putting it back and waiting 12.5 seconds checks that the banner asks again.
        var tweets = (Newtonsoft.Json.Linq.JArray)servidor.feeds["timeLineEvent.php"];
        var tweet = tweets[1];
        tweet.Remove();
        var banner = Escenario.Crear<UltimoTweet>();
        Escena.Frames(4);
        tweets.Add(tweet);
        Escena.Segundos(12.5f);
        Assert.Equal("Hoy: mesas de diálogo", banner.textoTweet.text);
    }

    [Fact]
    public void LaListaDeVideosCreaUnPanelPorImagenYEscapeSale()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var videos = Escenario.Crear<ControlExp>();
        // A bare game object serves as the template; three copies are expected, each parented to
        // the list's transform.
        videos.panelImgVideo = new GameObject("PanelImgVideo");
        Escena.Frames(2);
        Assert.Equal(3, videos.listaPanelImgVideo.Count);
        Assert.All(videos.listaPanelImgVideo, p => Assert.Equal(videos.transform, p.transform.parent));

        // Escape is read on the next frame, after which `Application.salio` records that the app
        // quit.
        Escena.PulsarTecla(KeyCode.Escape);
        Escena.Frame();
        Assert.True(Application.salio);
    }
}
