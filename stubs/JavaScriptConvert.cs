// Stand-in for Json.NET 2.0's JavaScriptConvert, a name that no served Json.NET has: hands on to JsonConvert.
using System;

namespace Newtonsoft.Json
{
    public static class JavaScriptConvert
    {
        public static object DeserializeObject(string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type);
        }
    }
}
