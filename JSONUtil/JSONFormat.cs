/*
 * Serializes a JSONArray as one object with the single key JsonArrName holding DicList's rows, for
 * example {"items":[{"a":"1"}]}. A null JsonArrName makes Dictionary.Add throw.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace JSONUtil
{
    public class JSONFormat
    {
        private JSONArray arrList;

        public JSONFormat(JSONArray arrList)
        {
            this.arrList = arrList;
        }

        public string JsonFormatString()
        {
            Dictionary<string, object> json = new Dictionary<string, object>();
            json.Add(arrList.JsonArrName, arrList.DicList);
            return new JavaScriptSerializer().Serialize(json);
        }
    }
}
