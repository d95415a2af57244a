using System.Collections.Generic;
using System.Xml;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.HotFolders
{
    /// <summary>
    /// The data pool work of the hot folders: the meta data of a document are annotations of the pool's root node.
    /// </summary>
    public static class DataPoolHelper
    {
        /// <summary>
        /// A pool with the document's bytes as its one embedded source and its meta data as annotations.
        /// </summary>
        public static DataPool MakeDataPool(ConnectorDocument document)
        {
            DataPool dataPool = new DataPool();
            string fileName = string.IsNullOrEmpty(document.Extension) ? document.Name : document.Name + "." + document.Extension;
            dataPool.RootNode.Sources.Add(new Source(dataPool, fileName, document.Data, false));
            SetMetaData(dataPool, document.MetaData);
            return dataPool;
        }

        /// <summary>
        /// Sets each value as the root node's annotation of that key, replacing one that is there.
        /// </summary>
        public static void SetMetaData(DataPool dataPool, Dictionary<string, string> metaData)
        {
            foreach (KeyValuePair<string, string> item in metaData)
            {
                Annotation annotation = dataPool.RootNode.Annotations[item.Key];
                if (annotation != null)
                {
                    annotation.Value = item.Value;
                }
                else
                {
                    dataPool.RootNode.Annotations.Add(new Annotation(dataPool, item.Key, item.Value));
                }
            }
        }

        /// <summary>
        /// The working folder of the referenced images ("HotSpot_RWD") named in a saved pool's text, or null.
        /// </summary>
        public static string GetReferenceWorkingDirectoy(string dataPoolXml)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(dataPoolXml);
            Annotation annotation = new DataPool(xml).RootNode.Annotations["HotSpot_RWD"];
            return annotation == null ? null : annotation.Value;
        }
    }
}
