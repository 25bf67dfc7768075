/*
 * Exercises ImageManager against the local backend that Escenario.ConServidor starts. One test
 * downloads an image through ImageManagerExample, saves it and reloads it. The other checks that a
 * missing image gives null both from the request callback and from the file loaders.
 */
using Privato;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ImagenTests
{
    [Fact]
    public void ElEjemploDescargaGuardaYCargaLaImagen()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        var ejemplo = Escenario.Crear<ImageManagerExample>();
        ejemplo.OnSave();
        // Two frames let the download and save finish before OnLoad reads the file back.
        Escena.Frames(2);
        ejemplo.OnLoad();
        Assert.Equal(40, ejemplo.image.sprite.texture.width);
        Assert.Equal(30, ImageManager.Instance.LoadTexture("perro.dat").height);
    }

    [Fact]
    public void UnaImagenQueFaltaDaNulo()
    {
        Escenario.Nuevo();
        Escenario.ConServidor();
        // Starts non-null so that the null check proves the callback ran and passed null.
        Sprite recibido = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 100);
        ImageManager.Instance.RequestSprite("http://www.newsapp.example/no-existe.jpg", s => recibido = s);
        Escena.Frames(2);
        Assert.Null(recibido);
        Assert.Null(ImageManager.Instance.LoadSprite("no-existe.dat"));
    }
}
