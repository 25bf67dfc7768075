// The start: plays Unity's part for the start-up scene. The user data lives in the folder given (or
// ./datos); ControlInicio runs its first frame, then the data and the scene it routes to are shown.
using System;
using System.IO;
using UnityEngine;

static class Player
{
    static void Main(string[] args)
    {
        Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "datos");
        Directory.CreateDirectory(Application.persistentDataPath);
        var inicio = new GameObject("ControlInicio", typeof(ControlInicio)).GetComponent<ControlInicio>();
        Escena.Frames(1);
        inicio.NeverSleep();
        inicio.OnViewData();
        Console.WriteLine("Escena: " + Application.loadedLevelName);
    }
}
