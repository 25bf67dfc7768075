// Stand-in for the iTween plug-in (not its code): the camera fades that the scripts use. A fade ends
// after its "delay" and "time" (1 s unless given) through the host loop, then sends "onComplete" to
// "onCompleteTarget" (the fade object unless given), as iTween does; none when the name is empty.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static GameObject cameraFade;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static GameObject CameraFadeAdd()
    {
        if (!cameraFade) cameraFade = new GameObject("iTween Camera Fade", typeof(iTween));
        return cameraFade;
    }

    public static void CameraFadeFrom(Hashtable args) { Fundir(args); }

    public static void CameraFadeTo(Hashtable args) { Fundir(args); }

    public static void CameraFadeDestroy()
    {
        if (cameraFade) Destroy(cameraFade);
    }

    static void Fundir(Hashtable args)
    {
        if (!cameraFade)
        {
            Debug.Log("iTween Error: You must first add a camera fade object with CameraFadeAdd().");
            return;
        }
        iTween fundido = cameraFade.GetComponent<iTween>();
        fundido.StartCoroutine(fundido.Fundido(args));
    }

    IEnumerator Fundido(Hashtable args)
    {
        float fin = Time.time + Convert.ToSingle(args["delay"] ?? 0) + Convert.ToSingle(args["time"] ?? 1);
        while (Time.time < fin) yield return null;
        var metodo = args["onComplete"] as string;
        var destino = args["onCompleteTarget"] as GameObject;
        if (!string.IsNullOrEmpty(metodo)) (destino ? destino : gameObject).SendMessage(metodo);
    }
}
