/*
 * Checks startup routing and login. ControlInicio picks the first scene from the saved logeo and
 * modoEvento values. OnSave writes the data and NeverSleep keeps the screen awake, and an
 * unreadable data file gives default values. ControlLoginInterfce clones one button per country
 * and saves the one tapped. Most tests clear the scene before asserting, so that the values they
 * check are the ones read back from the data folder.
 */
using System.IO;
using loginInterface;
using Privato;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InicioTests
{
    /// <summary>
    /// Saves the given values, clears the scene, and lets a fresh ControlInicio run for one frame;
    /// it returns the scene that ControlInicio loaded.
    /// </summary>
    static string Ruta(string logeo, string modoEvento)
    {
        Escenario.Nuevo(d => { d.logeo = logeo; d.modoEvento = modoEvento; });
        Escena.Limpiar();
        new GameObject("Inicio", typeof(ControlInicio));
        Escena.Frame();
        return Application.loadedLevelName;
    }

    [Fact]
    public void LaRutaDeInicioSigueElLogeoYElModo()
    {
        // An empty logeo always leads to login. Once logged in, modoEvento "1" leads to the event
        // menu and "0" to the main menu.
        Assert.Equal("loginInterfaceScene", Ruta("", "1"));
        Assert.Equal("lorvibexMenuScene", Ruta("true", "1"));
        Assert.Equal("mainMenuScene", Ruta("true", "0"));
    }

    [Fact]
    public void OnSaveGuardaYNeverSleepMantieneLaPantalla()
    {
        Escenario.Nuevo();
        var inicio = new GameObject("Inicio", typeof(ControlInicio)).GetComponent<ControlInicio>();
        SaveSystemUserData.Instance.Data.email = "ana@correo.example";
        inicio.OnSave();
        inicio.NeverSleep();
        // Clearing the scene makes the assert read the email that OnSave wrote, not the value held
        // in memory.
        Escena.Limpiar();
        Assert.Equal("ana@correo.example", SaveSystemUserData.Instance.Data.email);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void UnArchivoIlegibleDaDatosNuevos()
    {
        Escenario.Nuevo(d => d.logeo = "true");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, UserDataVO.filename), "no es un archivo de datos");
        Escena.Limpiar();
        // The file saved earlier had logeo "true", but after the file is overwritten with garbage
        // the data falls back to an empty logeo and modoEvento "0".
        Assert.Equal("", SaveSystemUserData.Instance.Data.logeo);
        Assert.Equal("0", SaveSystemUserData.Instance.Data.modoEvento);
    }

    [Fact]
    public void ElLoginListaLosPaisesYGuardaElPaisTocado()
    {
        Escenario.Nuevo();
        var boton = new GameObject("BotonPais");
        var etiqueta = Escenario.Hijo(boton, "Text", typeof(Text)).GetComponent<Text>();
        // Wiring the label on the template means each clone shows its own country name.
        boton.AddComponent<ButtonPaisSelect>().miTextoNombrePais = etiqueta;
        var login = new GameObject("Login").AddComponent<ControlLoginInterfce>();
        login.botonPais = boton;
        login.nombresPaises = new[] { "EC", "PE" };
        login.textosPaises = new[] { "Ecuador", "Perú" };
        Escena.Frame();

        // There is one clone per country, parented under the login in array order, so child 1 is
        // the second entry.
        Assert.Equal(2, login.transform.childCount);
        GameObject peru = login.transform.GetChild(1).gameObject;
        Assert.Equal("Perú", peru.transform.Find("Text").GetComponent<Text>().text);
        // Tocar marks the clone as touched and then sends selectCountry. The choice saves the
        // country code rather than the display text, sets logeo to "true" and loads the main menu.
        Escenario.Tocar(peru, "selectCountry");

        Assert.Equal("mainMenuScene", Application.loadedLevelName);
        Escena.Limpiar();
        Assert.Equal("PE", SaveSystemUserData.Instance.Data.pais);
        Assert.Equal("true", SaveSystemUserData.Instance.Data.logeo);
    }
}
