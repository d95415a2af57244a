/*
 * Holds one content-service item (id, parent id, name, type and volume id) filled from a parsed
 * JSON response. Each Parse method overwrites all five fields from its own response layout, writes
 * the parsed values to Trace on success, and returns false instead of throwing when a read fails.
 */
namespace Alravia.REST
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    public class CsData
    {
        /// <summary>
        /// These backing fields are set only by the Parse methods; the matching properties are
        /// read-only.
        /// </summary>
        private Int32 _id;
        private Int32 _parent_id;
        private String _name;
        private Int32 _type;
        private Int32 _volume_id;

        /*
         * Properties
         */
        public Int32 id { get { return _id; } }
        public Int32 parent_id { get { return _parent_id; } }
        public String name { get { return _name; } }
        public Int32 type { get { return _type; } }
        public Int32 volume_id { get {return _volume_id; } }
        /* Parse content service browse(V1) response */
        public bool Parse(JsonObject jobj, int index)
        {
            try
            {
                dynamic obj = jobj;
                // An index of -1 means data is a single object; any other index selects that
                // element of a data array, so index 2 reads data[2].id and the rest of data[2].
                if (-1 == index)
                {
                    // Fields are assigned in order, so if a later read fails, the earlier fields
                    // keep their new values while the method returns false.
                    _id = (int)obj.data.id;
                    _parent_id = (int)obj.data.parent_id;
                    _name = (string)obj.data.name;
                    _type = (int)obj.data.type;
                    _volume_id = (int)obj.data.volume_id;
                }
                else
                {
                    _id = (int)obj.data[index].id;
                    _parent_id = (int)obj.data[index].parent_id;
                    _name = (string)obj.data[index].name;
                    _type = (int)obj.data[index].type;
                    _volume_id = (int)obj.data[index].volume_id;
                }

                Trace.WriteLine(string.Format("CsData parsed: id = {0}, parent_id = {1}, name = {2}, type = {3}, volume_id = {4}",
                    _id, _parent_id, _name, _type, _volume_id), "7.LOGSEV");
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e.Message, "6.LOGSEV");
                return false;
            }

            return true;
        }

        /* Parse content service v2 response */
        /* {"results":{"data":{"properties":{"name":"6_cloud_advisor.pptx",
         *  "type":144,"container":false,"description":null,"subtype":144,
         *  "id":23526841,"parent_id":23526829,"volume_id":-2000}},
         * "meta":{"collection":{}}}}*/
        /* ["data"]["properties"]*/
        public bool Parse_V2Properties(JsonObject jobj)
        {

            try
            {
                // Walks results, then data, then properties; a missing key throws
                // KeyNotFoundException and a non-object value throws InvalidCastException, and
                // both end in a false return.
                IDictionary<string, object> obj = (IDictionary<string, object>)jobj["results"];
                IDictionary<string, object> data = (IDictionary<string, object>)obj["data"];
                IDictionary<string, object> properties = (IDictionary<string, object>)data["properties"];
                // Casting an object to int is an unboxing cast, so each stored value must be a
                // boxed Int32 exactly.
                _id = (int)properties["id"];
                _parent_id = (int)properties["parent_id"];
                _volume_id = (int)properties["volume_id"];
                _type = (int)properties["type"];
                _name = (string)properties["name"];               

                Trace.WriteLine(string.Format("V2Properties parsed: id = {0}, parent_id = {1}, name = {2}, type = {3}, volume_id = {4}",
                    _id, _parent_id, _name, _type, _volume_id), "7.LOGSEV");
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: {0}", e.Message, "6.LOGSEV");
                return false;
            }

            return true;
        }
    }
}
