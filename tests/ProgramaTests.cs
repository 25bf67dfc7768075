/*
 * Tests the day-by-day programme screen against a local test server and against saved data with no
 * server. `Pantalla` builds a `ControlPrograma`, points its container's close motion back at the
 * control and runs two frames, so every test reads the screen only after that start-up. Day
 * changes are followed by one second of scene time before assertions, and `Escena.Limpiar`
 * separates a first load from a second one so the second can be checked on its own.
 */
using playerPrograma;
using Privato;
using UnityEngine;
using Xunit;

public class ProgramaTests
{
    /// <summary>
    /// Builds the screen and wires the container's close motion to call `accionArealizar` on the
    /// control's own game object, then steps two frames before the tests read text or buttons.
    /// </summary>
    static ControlPrograma Pantalla()
    {
        var control = Escenario.Crear<ControlPrograma>();
        var contenedor = control.contenedorProgama.GetComponent<EMOpenCloseMotion>();
        contenedor.destinoAlCerrar = control.gameObject;
        contenedor.metodoAlCerrar = "accionArealizar";
        Escena.Frames(2);
        return control;
    }

    [Fact]
    public void DescargaLosDiasYLosRecorre()
    {
        // With the language set to `ENGLISH` the first day reads "Monday 9"; on the first day the
        // previous button is hidden.
        Escenario.Nuevo(d => d.idioma = "ENGLISH");
        Escenario.ConServidor();
        var control = Pantalla();
        Assert.Equal("Monday 9", control.nombreDiaText.text);
        Assert.True(control.contenedorProgama.GetComponent<EMOpenCloseMotion>().abierto);
        Assert.False(control.botonPrev.activeSelf);

        // Each `nextDay` or `prevDay` is followed by one second so the change is visible; two
        // steps reach the last day, where the next button is hidden and the closing entry is
        // shown.
        control.nextDay();
        Escena.Segundos(1);
        Assert.Equal("Tuesday 10", control.nombreDiaText.text);
        Assert.True(control.botonPrev.activeSelf && control.botonNext.activeSelf);
        control.nextDay();
        Escena.Segundos(1);
        Assert.Equal("12:00 Closing", control.pruebaText.text);
        Assert.False(control.botonNext.activeSelf);

        control.prevDay();
        Escena.Segundos(1);
        control.prevDay();
        Escena.Segundos(1);
        Assert.Equal("Monday 9", control.nombreDiaText.text);
        Assert.False(control.botonPrev.activeSelf);
        Assert.True(control.contenedorProgama.GetComponent<EMOpenCloseMotion>().abierto);
    }

    [Fact]
    public void LuegoMuestraLosDiasGuardadosSinRed()
    {
        // No language is given here, and the test expects Spanish day names ("Lunes 9").
        Escenario.Nuevo();
        Escenario.ConServidor();
        Pantalla();
        // The scene is cleared and the server removed, so the second screen can only show days
        // stored from the first download, flagged by `descargoPrograma` as the string "true".
        Escena.Limpiar();
        Escenario.SinServidor();
        Assert.Equal("true", SaveSystemUserData.Instance.Data.descargoPrograma);

        var control = Pantalla();
        Assert.Equal("Lunes 9", control.nombreDiaText.text);
        Assert.True(control.botonMostrarPrograma.activeSelf);
        control.nextDay();
        Escena.Segundos(1);
        Assert.Equal("Martes 10", control.nombreDiaText.text);
    }

    [Fact]
    public void ConUnSoloDiaNoHayNext()
    {
        Escenario.Nuevo();
        // Removing index 1 twice drops the two entries after the first, leaving a single Spanish
        // day.
        var servidor = Escenario.ConServidor();
        ((Newtonsoft.Json.Linq.JArray)servidor.programa["SPANISH"]).RemoveAt(1);
        ((Newtonsoft.Json.Linq.JArray)servidor.programa["SPANISH"]).RemoveAt(1);
        Assert.False(Pantalla().botonNext.activeSelf);
        // A second load after clearing must also leave the next button hidden for a one-day
        // programme.
        Escena.Limpiar();
        Assert.False(Pantalla().botonNext.activeSelf);
    }
}
