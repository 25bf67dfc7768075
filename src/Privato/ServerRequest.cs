using System.Collections;
using UnityEngine;

namespace Privato
{
    /// <summary>
    /// Sends a request and hands the finished reply to the callback; a GET when there is no form.
    /// </summary>
    public class ServerRequest : MonoBehaviour
    {

        public delegate void Respuesta(WWW data, string error);

        public void Post(string url, WWWForm form, Respuesta callback)
        {
            WWW www = form == null ? new WWW(url) : new WWW(url, form);
            StartCoroutine(esperarRespuesta(www, callback));
        }

        private IEnumerator esperarRespuesta(WWW www, Respuesta callback)
        {
            yield return www;
            callback(www, www.error);
        }
    }
}
