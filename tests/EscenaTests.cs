/*
 * Covers four scene components: the two-image background slideshow, the text background that
 * resizes with its text, the level loader and the EMSingleton base. Each test starts from
 * Escenario.Nuevo. It then advances simulated time with Escena.Segundos or Escena.Frame, and reads
 * component state directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EscenaTests
{
    /// <summary>
    /// Counts how often Init runs, so the singleton test can tell whether instance built a new
    /// object and ran Init, or returned one already in the scene.
    /// </summary>
    class Unico : EMSingleton<Unico>
    {
        public int inicios;
        public override void Init() { inicios++; }
    }

    [Fact]
    public void ElFondoCambiaCadaVezConLaSiguienteImagen()
    {
        Escenario.Nuevo();
        var fondos = Escenario.Crear<SliceShowModoLorvibex>();
        fondos.listaSprites = new Sprite[3];
        for (int i = 0; i < 3; i++) fondos.listaSprites[i] = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100);

        fondos.iniciaCambioFondo();
        // The first change lands between 3.9 and 4.1 seconds after iniciaCambioFondo, so fondo2
        // has no sprite until then.
        Escena.Segundos(3.9f);
        Assert.Null(fondos.fondo2.GetComponent<Image>().sprite);
        Escena.Segundos(0.2f);
        // The first change shows index 1, not 0, in fondo2 and opens it while fondo1 closes.
        Assert.Same(fondos.listaSprites[1], fondos.fondo2.GetComponent<Image>().sprite);
        Assert.True(fondos.fondo2.GetComponent<EMOpenCloseMotion>().abierto);
        Assert.False(fondos.fondo1.GetComponent<EMOpenCloseMotion>().abierto);

        fondos.iniciaCambioFondo();
        Escena.Segundos(4.1f);
        // Each call moves to the next index and swaps which background is open: index 2 in fondo1,
        // then index 0 back in fondo2, so the index wraps after the three sprites.
        Assert.Same(fondos.listaSprites[2], fondos.fondo1.GetComponent<Image>().sprite);
        Assert.False(fondos.fondo2.GetComponent<EMOpenCloseMotion>().abierto);
        fondos.iniciaCambioFondo();
        Escena.Segundos(4.1f);
        Assert.Same(fondos.listaSprites[0], fondos.fondo2.GetComponent<Image>().sprite);
    }

    [Fact]
    public void ElFondoDelTextoCreceConElTexto()
    {
        Escenario.Nuevo();
        var padre = new GameObject("Fondo");
        var texto = Escenario.Hijo(padre, "Texto", typeof(TextBackground));
        ((RectTransform)texto.transform).sizeDelta = new Vector2(300, 70);
        Escena.Frame();
        // With the text at height 70, one frame leaves the parent's bottom offset at -200.
        Assert.Equal(-200, ((RectTransform)padre.transform).offsetMin.y);
    }

    [Fact]
    public void ElCargadorCargaElNivel()
    {
        Escenario.Nuevo();
        Escenario.Crear<LoadExample>().LoadExampleLevel("x");
        Assert.Equal("x", Application.loadedLevelName);
    }

    [Fact]
    public void ElSingletonDaElDeLaEscenaOUnoNuevo()
    {
        Escenario.Nuevo();
        Unico nuevo = Unico.instance;
        Assert.Same(nuevo, Unico.instance);
        // A second read returns the same object without running Init again, so the count stays at
        // 1.
        Assert.Equal(1, nuevo.inicios);

        Escenario.Nuevo();
        Unico deLaEscena = new GameObject("Unico", typeof(Unico)).GetComponent<Unico>();
        Assert.Same(deLaEscena, Unico.instance);
        // An Unico already in the scene is returned as is, and Init never runs on it.
        Assert.Equal(0, deLaEscena.inicios);
    }
}
