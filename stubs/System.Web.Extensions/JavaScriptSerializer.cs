// Stand-in for the .NET Framework's System.Web.Script.Serialization.JavaScriptSerializer, which
// .NET lacks: the members the configuration settings call, handing the work on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace System.Web.Script.Serialization
{
    public class JavaScriptSerializer
    {
        public T Deserialize<T>(string input)
        {
            return JsonConvert.DeserializeObject<T>(input);
        }

        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
