/*
 * Holds a name and string-pair rows that JSONFormat serializes.
 */
using System.Collections.Generic;

namespace JSONUtil
{
    public class JSONArray
    {
        public string JsonArrName;
        public List<Dictionary<string, string>> DicList = new List<Dictionary<string, string>>();
    }
}
