/*
 * Ordered list of query parameters that is rendered as a URL query string. Duplicate keys and
 * insertion order are both kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alravia.REST
{
    public class RestParameters : List<KeyValuePair<string, string>>
    {
        private Boolean parametersUrlEncoded;

        public Boolean ParametersUrlEncoded
        {
            get { return parametersUrlEncoded; }
            set { parametersUrlEncoded = value; }
        }

        public void Add(String key, String value)
        {
            Add(new KeyValuePair<string,string>(key, value));
        }

        public void Add(RestParameters parameters)
        {
            // A null or empty source list is ignored, so nothing is added.
            if (parameters != null && parameters.Count > 0)
            {
                AddRange(parameters);
            }
        }

        public String ToQuery()
        {
            // Keys and values are concatenated without encoding. For example,
            // [("a","1"),("b","2")] builds "&a=1&b=2", and the trim turns it into "a=1&b=2". An
            // empty list yields "".
            String result = this.Aggregate(string.Empty, (current, pair) => current + ("&" + pair.Key + "=" + pair.Value));
            return result.TrimStart('&');
        }
    }
}
