// Stand-ins for the Easy Motion plug-in's components (not its code). A motion keeps whether it is open
// or playing, and ends "duracion" seconds later through the host loop, never inside Open or Close.
// When an open or close motion ends it sends the method that the scene wired to it (host: set
// destinoAlAbrir/metodoAlAbrir, destinoAlCerrar/metodoAlCerrar), like the plug-in's end events.
using UnityEngine;

public class EMOpenCloseMotion : MonoBehaviour
{
    public bool abierto;
    public float duracion = 0.5f;
    public GameObject destinoAlAbrir, destinoAlCerrar;
    public string metodoAlAbrir, metodoAlCerrar;

    public void Open()
    {
        abierto = true;
        Terminar("finAbrir");
    }

    public void Close()
    {
        abierto = false;
        Terminar("finCerrar");
    }

    void Terminar(string fin)
    {
        CancelInvoke("finAbrir");
        CancelInvoke("finCerrar");
        Invoke(fin, duracion);
    }

    void finAbrir()
    {
        if (destinoAlAbrir && !string.IsNullOrEmpty(metodoAlAbrir)) destinoAlAbrir.SendMessage(metodoAlAbrir);
    }

    void finCerrar()
    {
        if (destinoAlCerrar && !string.IsNullOrEmpty(metodoAlCerrar)) destinoAlCerrar.SendMessage(metodoAlCerrar);
    }
}

/// <summary>A looping motion (a badge's pulse): once played it keeps playing.</summary>
public class EMSimpleMotion : MonoBehaviour
{
    public bool reproduciendo;

    public void PlayMotion() { reproduciendo = true; }
}
