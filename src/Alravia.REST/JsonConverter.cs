using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Collections.ObjectModel;

namespace Alravia.REST
{
    /// <summary>
    /// Defines how Json object must be created.
    /// </summary>
    public class JsonConverter : JavaScriptConverter
    {
        /// <summary>
        /// Converts a JSON string to JSON object.
        /// </summary>
        /// <param name="jsonString">JSON string to be converted.</param>
        /// <returns><see cref="JsonObject"/> of the <paramref name="jsonString"/></returns>
        public static JsonObject Parse(string jsonString)
        {
            // Null is rejected up front; an empty string is left to the serializer.
            if (jsonString == null)
            {
                throw new ArgumentNullException("jsonString");
            }

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            object jsonObject;
            try
            {
                // Since it is an untyped deserialization this call will deserialize into a dictionary of
                // primitive types which is consistent with the JSON Object pattern. The converter turns
                // each dictionary into a JsonObject.
                serializer.RegisterConverters(new[] { new JsonConverter() });
                // The converter must be registered before Deserialize runs. Otherwise JSON objects
                // come back as plain Dictionary<string, object> and the cast below yields null.
                jsonObject = serializer.Deserialize(jsonString, typeof(object));
            }
            catch(InvalidOperationException exception)
            {
                // Only InvalidOperationException is wrapped in RestException; any other exception
                // from the serializer propagates unchanged.
                throw new RestException(exception, "StringTable", "ErrorParseJsonFailed");
            }
            
            // A top-level array or primitive is not a JsonObject, so the as-cast returns null
            // instead of throwing.
            return jsonObject as JsonObject;
        }

        /// <summary>
        /// Gets dynamic object.
        /// </summary>
        /// <param name="obj">Dictionary object passed.</param>
        /// <param name="memberName">Member name of JSON object.</param>
        /// <returns>Dynamic object of JSON object</returns>
        public static dynamic GetDynamicMember(object obj, string memberName)
        {
            // The member read is bound against obj's runtime type. A null obj throws at GetType,
            // and a missing member raises RuntimeBinderException.
            var binder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(Microsoft.CSharp.RuntimeBinder.CSharpBinderFlags.None, memberName, obj.GetType(),
                                                                new List<Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo> {
                                                                    Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo.Create(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfoFlags.None, null)
                                                                }
                                                                );
            // A new call site is created on every call, so nothing is cached between lookups.
            var callsite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>>.Create(binder);
            return callsite.Target(callsite, obj);


        }

        /// <summary>
        /// Deserializes object as JSON object.
        /// </summary>
        /// <param name="dictionary">Dictionary object passed.</param>
        /// <param name="type">Type of JSON object.</param>
        /// <param name="serializer">Javascript serializer.</param>
        /// <returns>JSON object of data type object</returns>
        public override object Deserialize(IDictionary<string, object> dictionary, Type type, 
            JavaScriptSerializer serializer)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            // Only untyped deserialization is handled; for any other target type this returns
            // null.
            if (type != typeof(object))
            {
                return null;
            }

            return new JsonObject(dictionary);
        }

        /// <summary>
        /// Will never be called since this converter does not handle serializations...
        /// </summary>
        /// <param name="obj">Object to serialize.</param>
        /// <param name="serializer">Type of serializer method to be used.</param>
        /// <returns>Serialized dictionary.</returns>
        public override IDictionary<string, object> Serialize(object obj, JavaScriptSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// List of supported types.
        /// </summary>
        public override IEnumerable<Type> SupportedTypes
        {
            get
            {
                // object is the only type listed, so the serializer hands this converter only
                // untyped targets.
                return new ReadOnlyCollection<Type>(new List<Type>(new Type[] { typeof(object) }));
            }
        }
    }
}
