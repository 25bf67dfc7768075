// Stand-in for the app's PHP backend and its feeds (not its code): a small HTTP server on this machine.
// It answers by path, whatever the host, computing each answer from the data files in data/ and the
// request's fields: POST motor.php (field "metodo"), GET the feeds of feeds.json by file name, GET
// the images of data/imagenes by file name (blank placeholders). The scripts' fixed hosts reach it
// through the proxy setting: http_proxy=http://127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Servidor
{
    /// <summary>
    /// Each data file is read once, when the object is built, so a missing or malformed file makes
    /// the constructor throw; every later answer comes from these in-memory objects. Iniciar
    /// accepts connections on a background task and answers each one on its own task, until Detener
    /// closes the listener and GetContext throws, which ends the loop. A path that is not
    /// motor.php, a feed list or an existing image gets status 404 with an empty body, and
    /// motor.php with an unknown metodo gets an empty reply with the default status.
    /// </summary>
    public class Backend
    {
        readonly HttpListener escucha = new HttpListener();
        readonly string carpeta;
        /// <summary>The data, read at the start; tests may change it in place.</summary>
        public readonly JObject config, programa, feeds;
        public readonly JArray notificaciones, mensajes, videos;

        public Backend(int puerto, string carpetaDatos = null)
        {
            carpeta = carpetaDatos ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            config = (JObject)Leer("config.json");
            programa = (JObject)Leer("programa.json");
            feeds = (JObject)Leer("feeds.json");
            notificaciones = (JArray)Leer("notificaciones.json");
            mensajes = (JArray)Leer("mensajes.json");
            videos = (JArray)Leer("videos.json");
            // Mono's HttpListener takes proxied requests, for any host, only on a "*" prefix.
            escucha.Prefixes.Add("http://*:" + puerto + "/");
        }

        static void Main(string[] args)
        {
            var backend = new Backend(int.Parse(args[0]));
            backend.Iniciar();
            Console.WriteLine("Backend on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        JToken Leer(string archivo)
        {
            using (var lector = new JsonTextReader(File.OpenText(Path.Combine(carpeta, archivo))) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(lector);
        }

        public void Iniciar()
        {
            escucha.Start();
            Task.Run(() =>
            {
                while (escucha.IsListening)
                {
                    HttpListenerContext contexto;
                    try { contexto = escucha.GetContext(); }
                    catch (Exception) { return; }
                    Task.Run(() => Responder(contexto));
                }
            });
        }

        public void Detener() { escucha.Close(); }

        void Responder(HttpListenerContext contexto)
        {
            string nombre = Path.GetFileName(contexto.Request.Url.AbsolutePath);
            string imagen = Path.Combine(carpeta, "imagenes", nombre);
            byte[] cuerpo = new byte[0];
            if (nombre == "motor.php")
                cuerpo = Encoding.UTF8.GetBytes(Motor(Campos(contexto.Request)));
            else if (feeds[nombre] is JArray)
                cuerpo = Encoding.UTF8.GetBytes(Lista(((JArray)feeds[nombre]).ToList()));
            else if (nombre != "" && File.Exists(imagen))
                cuerpo = File.ReadAllBytes(imagen);
            else
                contexto.Response.StatusCode = 404;
            contexto.Response.ContentLength64 = cuerpo.Length;
            contexto.Response.OutputStream.Write(cuerpo, 0, cuerpo.Length);
            contexto.Response.Close();
        }

        static Dictionary<string, string> Campos(HttpListenerRequest pedido)
        {
            string cuerpo = new StreamReader(pedido.InputStream, Encoding.UTF8).ReadToEnd();
            return cuerpo.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split('='))
                .ToDictionary(c => Uri.UnescapeDataString(c[0].Replace('+', ' ')), c => c.Length > 1 ? Uri.UnescapeDataString(c[1].Replace('+', ' ')) : "");
        }

        /// <summary>"vacio" when nothing matches, else a JSON array.</summary>
        static string Lista(List<JToken> elementos)
        {
            return elementos.Count == 0 ? "vacio" : new JArray(elementos).ToString(Formatting.None);
        }

        string Campo(Dictionary<string, string> campos, string nombre)
        {
            string valor;
            return campos.TryGetValue(nombre, out valor) ? valor : "";
        }

        string Motor(Dictionary<string, string> campos)
        {
            switch (Campo(campos, "metodo"))
            {
                case "getConfigApp": return ConfigApp(Campo(campos, "email"));
                case "getNotificacionesPro": return Notificaciones(campos);
                case "getProgramaPro":
                    return Lista(programa[Campo(campos, "idioma") == "ENGLISH" ? "ENGLISH" : "SPANISH"].ToList());
                case "getMensajesDePaz":
                    return new JObject(
                        new JProperty("textoMensajesDePaz", string.Join("|", mensajes.Select(m => (string)m["texto"]))),
                        new JProperty("autorMensajesDePaz", string.Join("|", mensajes.Select(m => (string)m["autor"])))).ToString(Formatting.None);
                case "getVideos": return string.Join("~", videos.Select(v => v.ToString(Formatting.None)));
                default: return "";
            }
        }

        string ConfigApp(string email)
        {
            var respuesta = (JObject)config["app"].DeepClone();
            JToken invitado = config["invitadosVIP"].FirstOrDefault(i => (string)i["email"] == email);
            respuesta["nombresInvitadosVIP"] = invitado == null ? "none" : (string)invitado["nombres"];
            respuesta["apellidosInvitadosVIP"] = invitado == null ? "none" : (string)invitado["apellidos"];
            respuesta["nivelInvitadosVIP"] = invitado == null ? "none" : (string)invitado["nivel"];
            respuesta["idNotificacion"] = notificaciones.Select(n => (string)n["idNotificacion"]).OrderBy(int.Parse).LastOrDefault() ?? "";
            return respuesta.ToString(Formatting.None);
        }

        /// <summary>The types named by the non-empty filter fields, the page from "inicio"; "cantidad" counts all that match.</summary>
        string Notificaciones(Dictionary<string, string> campos)
        {
            var tipos = new[] { "videoSql", "linkSql", "infoSql" }.Select(c => Campo(campos, c)).Where(t => t != "").ToList();
            var todas = notificaciones.Where(n => tipos.Contains((string)n["tipoNotificacion"])).ToList();
            return Lista(todas.Skip(int.Parse(Campo(campos, "inicio"))).Take(int.Parse(Campo(campos, "cantidadElementos")))
                .Select(n => { var copia = (JObject)n.DeepClone(); copia["cantidad"] = todas.Count.ToString(); return (JToken)copia; }).ToList());
        }
    }
}
