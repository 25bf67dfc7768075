// Stand-ins for the MiniJSON and easy JSON plug-ins (not their code), on Newtonsoft.Json. Objects,
// arrays, strings, long, double, bool and null; integers stay long and dates stay strings. Text that
// is not JSON gives null, as the plug-ins do.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Dictionary&lt;string, object&gt; and List&lt;object&gt;.</summary>
        public static object Deserialize(string json) { return LectorJson.Leer(json, false); }
    }
}

namespace easy
{
    public static class JSON
    {
        /// <summary>Hashtable and ArrayList.</summary>
        public static object JsonDecode(string json) { return LectorJson.Leer(json, true); }
    }
}

static class LectorJson
{
    internal static object Leer(string json, bool tablas)
    {
        try
        {
            using (var lector = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return Convertir(JToken.ReadFrom(lector), tablas);
        }
        catch (JsonException) { return null; }
    }

    static object Convertir(JToken token, bool tablas)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                IDictionary objeto = tablas ? new Hashtable() : (IDictionary)new Dictionary<string, object>();
                foreach (JProperty p in ((JObject)token).Properties()) objeto[p.Name] = Convertir(p.Value, tablas);
                return objeto;
            case JTokenType.Array:
                IList lista = tablas ? new ArrayList() : (IList)new List<object>();
                foreach (JToken t in (JArray)token) lista.Add(Convertir(t, tablas));
                return lista;
            case JTokenType.Integer: return token.Value<long>();
            case JTokenType.Float: return token.Value<double>();
            case JTokenType.Boolean: return token.Value<bool>();
            case JTokenType.Null: return null;
            default: return token.ToString();
        }
    }
}
