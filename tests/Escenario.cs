// Plays a scene's part for the tests: a fresh app start with its own data folder, and objects for
// the public fields that a scene would set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Servidor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Escenario
{
    static Backend servidor;

    /// <summary>The backend stand-in, with fresh data, on a free port of this machine (or the one given) reached through the proxy setting.</summary>
    public static Backend ConServidor(int puerto = 0)
    {
        if (puerto == 0) puerto = SinServidor();
        servidor = new Backend(puerto);
        servidor.Iniciar();
        return servidor;
    }

    /// <summary>Points the proxy at a free port where nothing answers, and gives that port.</summary>
    public static int SinServidor()
    {
        servidor?.Detener();
        servidor = null;
        var libre = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + puerto);
        return puerto;
    }

    /// <summary>A fresh start: no objects, an empty data folder, the user data as given.</summary>
    public static UserDataVO Nuevo(Action<UserDataVO> datos = null)
    {
        Escena.Limpiar();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pruebas-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        UserDataVO data = Privato.SaveSystemUserData.Instance.Data;
        datos?.Invoke(data);
        Privato.SaveSystemUserData.Instance.Save();
        return data;
    }

    /// <summary>The component on a new object, each of its empty public UI fields given a fresh child object.</summary>
    public static T Crear<T>(string nombre = "Control") where T : MonoBehaviour
    {
        var objeto = new GameObject(nombre);
        objeto.AddComponent<EMOpenCloseMotion>();
        T control = objeto.AddComponent<T>();
        foreach (FieldInfo campo in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (campo.GetValue(control) != null) continue;
            var hijo = Hijo(objeto, campo.Name, typeof(EMOpenCloseMotion));
            if (campo.FieldType == typeof(GameObject))
            {
                hijo.AddComponent<EMSimpleMotion>();
                hijo.AddComponent<ScrollRect>();
                hijo.AddComponent<Image>();
                campo.SetValue(control, hijo);
            }
            else if (typeof(Component).IsAssignableFrom(campo.FieldType))
            {
                if (campo.FieldType == typeof(Canvas)) hijo.AddComponent<CanvasScaler>();
                campo.SetValue(control, hijo.AddComponent(campo.FieldType));
            }
        }
        return control;
    }

    public static GameObject Hijo(GameObject padre, string nombre, params Type[] componentes)
    {
        var hijo = new GameObject(nombre, componentes);
        hijo.transform.SetParent(padre.transform);
        return hijo;
    }

    /// <summary>The live children that have a T.</summary>
    public static List<T> Hijos<T>(Component padre)
    {
        return Enumerable.Range(0, padre.transform.childCount).Select(i => padre.transform.GetChild(i).GetComponent<T>())
            .Where(c => c != null).ToList();
    }

    public static void Tocar(GameObject objeto, string metodo)
    {
        Escena.Tocar(objeto);
        objeto.SendMessage(metodo);
    }
}
