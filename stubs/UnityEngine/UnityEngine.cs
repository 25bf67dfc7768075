// Stand-in for the Unity engine (not Unity's code): the members that the scripts in src/ call, doing
// Unity's work for real (the object tree, the frame loop, HTTP through WWW, PNG/JPEG images).
// Device and renderer parts are plain: LoadLevel, OpenURL and Quit only record what was asked, and
// CaptureScreenshot writes a blank PNG. Members marked "host only" are not Unity's: the host
// (examples/Player, the tests) uses them to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unlike in Unity, every object, timer, coroutine and pending request sits in static lists,
    /// and nothing moves until the host calls Escena.Frame or Escena.Limpiar; the engine itself
    /// sends scripts only Awake, Start and Update, never OnEnable, OnDisable, OnDestroy or any
    /// other Unity message.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destruido;

        static object Vivo(Object o) { return ReferenceEquals(o, null) || o.destruido ? null : o; }
        public static implicit operator bool(Object o) { return Vivo(o) != null; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(Vivo(a), Vivo(b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Copies the whole object tree with its components; references inside the tree point to the copies.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var mapa = new Dictionary<Object, Object>();
            // The cast throws for anything but a GameObject, while Unity also clones a component
            // passed to it and returns the matching component of the clone.
            GameObject copia = Copiar((GameObject)original, null, mapa);
            copia.transform.position = position;
            copia.transform.rotation = rotation;
            // Only public instance fields are copied; private fields marked SerializeField, which
            // Unity copies, keep their defaults here.
            foreach (var par in mapa.Where(p => p.Key is Component))
                foreach (FieldInfo campo in par.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object valor = campo.GetValue(par.Key);
                    Object nuevo;
                    if (valor is Object && mapa.TryGetValue((Object)valor, out nuevo)) valor = nuevo;
                    campo.SetValue(par.Value, valor);
                }
            copia.Despertar();
            return copia;
        }

        static GameObject Copiar(GameObject original, Transform padre, Dictionary<Object, Object> mapa)
        {
            var copia = new GameObject(original.name);
            copia.activo = original.activo;
            copia.transform.SetParent(padre);
            mapa[original] = copia;
            mapa[original.transform] = copia.transform;
            foreach (Component c in original.componentes.Where(c => !(c is Transform)))
                mapa[c] = copia.Agregar(c.GetType(), false);
            foreach (Transform hijo in original.transform.hijos.ToList())
                Copiar(hijo.gameObject, copia.transform, mapa);
            return copia;
        }

        /// <summary>
        /// Destruction takes effect at once, children included, where Unity waits until the end of
        /// the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform hijo in go.transform.hijos.ToList()) Destroy(hijo.gameObject);
                go.transform.SetParent(null);
                foreach (Component c in go.componentes) c.destruido = true;
                GameObject.todos.Remove(go);
            }
            else if (obj is Component)
                ((Component)obj).gameObject.componentes.Remove((Component)obj);
            if (!ReferenceEquals(obj, null)) obj.destruido = true;
        }

        /// <summary>Scenes are never unloaded here (LoadLevel only records the level), so every object already lives on.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.todos.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.componentes).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> todos = new List<GameObject>();
        internal readonly List<Component> componentes = new List<Component>();
        internal bool activo = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform, where Unity gives objects built this way a plain
            // Transform.
            transform = (Transform)Agregar(typeof(RectTransform), false);
            todos.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activo; } }
        public bool activeInHierarchy
        {
            get { return activo && !destruido && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Unity would also call OnEnable or OnDisable here; this only wakes scripts that are
            // not yet awake.
            activo = value;
            Despertar();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Agregar(componentType, true); }

        internal Component Agregar(Type tipo, bool despertar)
        {
            var c = (Component)Activator.CreateInstance(tipo, true);
            c.gameObject = this;
            componentes.Add(c);
            if (despertar) Despertar();
            return c;
        }

        public T GetComponent<T>() { return componentes.OfType<T>().FirstOrDefault(); }

        /// <summary>Calls the named method on every script of this object, private ones too.</summary>
        public void SendMessage(string methodName)
        {
            var receptores = componentes.OfType<MonoBehaviour>().Where(m => m.Buscar(methodName) != null).ToList();
            // Unity reports a missing receiver as an error; here it is only a log line.
            if (receptores.Count == 0) Debug.Log("SendMessage " + methodName + " has no receiver!");
            foreach (MonoBehaviour m in receptores) m.Llamar(methodName);
        }

        /// <summary>Awake, once, for the scripts of this tree once it is active.</summary>
        internal void Despertar()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour m in componentes.OfType<MonoBehaviour>().ToList())
                if (!m.despierto) { m.despierto = true; m.Llamar("Awake"); }
            foreach (Transform hijo in transform.hijos.ToList()) hijo.gameObject.Despertar();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool despierto, iniciado;

        public void Invoke(string methodName, float time)
        {
            Escena.invocaciones.Add(new Escena.Invocacion { script = this, metodo = methodName, hora = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Escena.invocaciones.RemoveAll(i => i.script == this && i.metodo == methodName);
        }

        /// <summary>Runs the routine to its first yield at once; the host loop resumes it every frame, or once the yielded WWW is done.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var rutina = new Coroutine { script = this, pasos = routine };
            Escena.rutinas.Add(rutina);
            rutina.Avanzar();
            return rutina;
        }

        /// <summary>Unity stops by name only the routines started by name; the scripts start none that way.</summary>
        public void StopCoroutine(string methodName) { }

        internal MethodInfo Buscar(string metodo)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        internal void Llamar(string metodo)
        {
            MethodInfo m = Buscar(metodo);
            try { if (m != null) m.Invoke(this, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour script;
        internal IEnumerator pasos;
        internal WWW espera;

        internal void Avanzar()
        {
            if (espera != null && !espera.isDone) return;
            try
            {
                // Any yielded value but a WWW, WaitForSeconds included, resumes on the next frame,
                // and a routine keeps running when its object is deactivated; Unity honours the
                // wait and stops the routine.
                if (script && pasos.MoveNext()) { espera = pasos.Current as WWW; return; }
            }
            catch (Exception e) { Debug.LogException(e); }
            Escena.rutinas.Remove(this);
        }
    }

    /// <summary>Host only: Unity's frame loop and the player's input, run by the host.</summary>
    public static class Escena
    {
        internal class Invocacion { public MonoBehaviour script; public string metodo; public float hora; }
        internal static readonly List<Invocacion> invocaciones = new List<Invocacion>();
        internal static readonly List<Coroutine> rutinas = new List<Coroutine>();
        internal static readonly List<WWW> pedidos = new List<WWW>();

        /// <summary>One frame: Start for new scripts, Update, coroutines, then the due Invokes.</summary>
        public static void Frame()
        {
            // The replies of this machine arrive before the next frame, well before any timer of the scripts.
            foreach (WWW pedido in pedidos.ToList()) pedido.Esperar();
            pedidos.Clear();
            Time.time += Time.deltaTime;
            var scripts = GameObject.todos.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.componentes.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour m in scripts.Where(m => m.enabled && !m.iniciado))
            {
                m.iniciado = true;
                m.Llamar("Start");
            }
            foreach (MonoBehaviour m in scripts.Where(m => m && m.enabled && m.gameObject.activeInHierarchy)) m.Llamar("Update");
            // The list is taken after Start and Update, so a routine started there that is not
            // waiting on a WWW runs past its first yield in this same frame, where Unity waits for
            // the next one.
            foreach (Coroutine r in rutinas.ToList()) r.Avanzar();
            foreach (Invocacion i in invocaciones.Where(i => i.hora <= Time.time).ToList())
            {
                invocaciones.Remove(i);
                if (i.script) i.script.Llamar(i.metodo);
            }
            Input.teclas.Clear();
        }

        public static void Frames(int cantidad)
        {
            for (int i = 0; i < cantidad; i++) Frame();
        }

        public static void Segundos(float segundos)
        {
            float fin = Time.time + segundos;
            while (Time.time < fin) Frame();
        }

        /// <summary>The player taps an object: it becomes the selected one of the EventSystem.</summary>
        public static void Tocar(GameObject objeto)
        {
            if (!EventSystems.EventSystem.current)
                EventSystems.EventSystem.current = new GameObject("EventSystem", typeof(EventSystems.EventSystem)).GetComponent<EventSystems.EventSystem>();
            EventSystems.EventSystem.current.currentSelectedGameObject = objeto;
        }

        /// <summary>The key is down during the next frame.</summary>
        public static void PulsarTecla(KeyCode tecla) { Input.teclas.Add(tecla); }

        /// <summary>A fresh start of the app: no objects, timers or routines; nothing recorded.</summary>
        public static void Limpiar()
        {
            foreach (GameObject g in GameObject.todos.ToList()) Object.Destroy(g);
            invocaciones.Clear();
            rutinas.Clear();
            pedidos.Clear();
            Input.teclas.Clear();
            Time.time = 0;
            Application.loadedLevelName = "";
            Application.ultimaURL = null;
            Application.salio = false;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public class Transform : Component
    {
        internal Transform padre;
        internal readonly List<Transform> hijos = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 eulerAngles;

        public Transform parent { get { return padre; } }
        /// <summary>Host only: the children, in order.</summary>
        public int childCount { get { return hijos.Count; } }
        public Transform GetChild(int index) { return hijos[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            // worldPositionStays is ignored and position is left as it was, where Unity recomputes
            // the local values.
            if (!ReferenceEquals(padre, null)) padre.hijos.Remove(this);
            padre = p;
            if (!ReferenceEquals(p, null)) p.hijos.Add(this);
        }

        /// <summary>
        /// Only a direct child with this exact name matches; Unity's Find also takes a path such as
        /// a/b.
        /// </summary>
        public Transform Find(string n) { return hijos.FirstOrDefault(h => h.gameObject.name == n); }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Only eulerAngles changes; rotation is left as it was, while in Unity both describe
            // one orientation.
            eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
    }

    public static class Application
    {
        /// <summary>Set: host only.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "persistentData");
        /// <summary>
        /// Unity's dataPath is the app's own data folder, not the persistent one.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        /// <summary>Set: host only.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Host only: the last URL handed to the device, and whether the app quit.</summary>
        public static string ultimaURL;
        public static bool salio;

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Console.WriteLine("LoadLevel: " + name);
        }

        public static void OpenURL(string url)
        {
            ultimaURL = url;
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            salio = true;
            Console.WriteLine("Quit");
        }

        /// <summary>No renderer here: a blank PNG, relative names in persistentDataPath as on a device.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string ruta = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(ruta));
            File.WriteAllBytes(ruta, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        /// <summary>
        /// A fixed 80 by 45 pixels instead of the device's screen size.
        /// </summary>
        public static int width { get { return 80; } }
        public static int height { get { return 45; } }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> teclas = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return teclas.Contains(key); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed step instead of the measured frame time, so Escena.Segundos(1) runs about 20
        /// frames.
        /// </summary>
        public static float deltaTime { get { return 0.05f; } }
    }

    public static class Random
    {
        static readonly System.Random azar = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : azar.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    /// <summary>A real HTTP request (GET, or POST of the form), through .NET's default proxy.</summary>
    public class WWW
    {
        readonly Task tarea;
        byte[] datos = new byte[0];
        string falla;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            tarea = Task.Run(() => Pedir(url, form));
            Escena.pedidos.Add(this);
        }

        void Pedir(string url, WWWForm form)
        {
            try
            {
                var pedido = (HttpWebRequest)WebRequest.Create(url);
                pedido.Timeout = 10000;
                if (form != null)
                {
                    pedido.Method = "POST";
                    pedido.ContentType = "application/x-www-form-urlencoded";
                    byte[] cuerpo = form.data;
                    using (Stream s = pedido.GetRequestStream()) s.Write(cuerpo, 0, cuerpo.Length);
                }
                using (var respuesta = (HttpWebResponse)pedido.GetResponse()) datos = Leer(respuesta);
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                var respuesta = (HttpWebResponse)e.Response;
                falla = (int)respuesta.StatusCode + " " + respuesta.StatusDescription;
                datos = Leer(respuesta);
            }
            catch (Exception e) { falla = e.Message; }
        }

        static byte[] Leer(WebResponse respuesta)
        {
            var memoria = new MemoryStream();
            using (Stream s = respuesta.GetResponseStream()) s.CopyTo(memoria);
            return memoria.ToArray();
        }

        internal void Esperar() { tarea.Wait(15000); }

        public bool isDone { get { return tarea.IsCompleted; } }
        public string error { get { return isDone ? falla : null; } }
        public byte[] bytes { get { return isDone ? datos : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>The downloaded image; an 8x8 texture when it is not one, as in Unity.</summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(bytes); }
    }

    public class WWWForm
    {
        readonly List<string> campos = new List<string>();
        public void AddField(string fieldName, string value) { campos.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", campos)); } }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    /// <summary>Pixels kept in memory, row 0 at the bottom as in Unity; PNG and JPEG through System.Drawing.</summary>
    public class Texture2D : Texture
    {
        int ancho, alto;
        Color[] pixeles;

        public Texture2D(int width, int height)
        {
            ancho = width;
            alto = height;
            pixeles = new Color[width * height];
        }

        public override int width { get { return ancho; } }
        public override int height { get { return alto; } }

        public bool LoadImage(byte[] data)
        {
            try
            {
                using (var imagen = new Bitmap(new MemoryStream(data)))
                {
                    ancho = imagen.Width;
                    alto = imagen.Height;
                    pixeles = new Color[ancho * alto];
                    for (int y = 0; y < alto; y++)
                        for (int x = 0; x < ancho; x++)
                        {
                            System.Drawing.Color c = imagen.GetPixel(x, alto - 1 - y);
                            pixeles[y * ancho + x] = new Color(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);
                        }
                }
                return true;
            }
            catch (ArgumentException) { return false; }
        }

        public byte[] EncodeToPNG()
        {
            using (var imagen = new Bitmap(ancho, alto))
            {
                for (int y = 0; y < alto; y++)
                    for (int x = 0; x < ancho; x++)
                    {
                        Color c = pixeles[y * ancho + x];
                        imagen.SetPixel(x, alto - 1 - y, System.Drawing.Color.FromArgb((int)(c.a * 255), (int)(c.r * 255), (int)(c.g * 255), (int)(c.b * 255)));
                    }
                var memoria = new MemoryStream();
                imagen.Save(memoria, ImageFormat.Png);
                return memoria.ToArray();
            }
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var bloque = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixeles, (y + j) * ancho + x, bloque, j * blockWidth, blockWidth);
            return bloque;
        }

        public void SetPixels(Color[] colors) { pixeles = (Color[])colors.Clone(); }

        /// <summary>Unity uploads the pixels to the graphics card here; there is none.</summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pivot and pixelsPerUnit are dropped, while Unity keeps them on the sprite.
            return new Sprite { texture = texture, rect = rect, textureRect = rect };
        }
    }

    public class Material : Object { }

    public class Canvas : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying becomes true and never goes back to false, while in Unity it ends with the
        /// clip unless loop is set.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion { }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution;
    }

    public class ScrollRect : Behaviour
    {
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; internal set; }
    }
}
