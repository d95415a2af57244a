using System;

namespace DrabeTix.Data.Xml.WorkflowExtensions
{
    /// <summary>
    /// Extensions for DataPool batch attributes: Connector instance and scanner batch
    /// </summary>
    public static class DataPoolBatchAttributeExtensions
    {
        /// <summary>
        /// Annotation name to store ImportBatchAttributes.ConnectorInstanceName value in DataPool Annotations
        /// </summary>
        public const string ConnectorInstanceName = "ConnectorInstanceName";

        /// <summary>
        /// Annotation name to store ImportBatchAttributes.ConnectorFileDetails value in DataPool Annotations
        /// </summary>
        public const string ConnectorFileDetails = "Details";

        /// <summary>
        /// Sets the connector instance name in the Document root node.
        /// </summary>
        /// <param name="dataPool">The DataPool</param>
        /// <param name="connectorInstanceName">Instance Name that identifies the connector instance</param>
       public static void SetConnectorInstanceName(DataPool dataPool, string connectorInstanceName)
        {
            SetAnnotationValue(dataPool.RootNode, ConnectorInstanceName, connectorInstanceName);
        }

        /// <summary>
        /// Gets the connector instance name that was previously set into the Document root node.
        /// </summary>
        /// <param name="dataPool">The DataPool</param>
        /// <returns>The Instance Name that identifies the connector instance, if it could be found, otherwise null</returns>
        public static string GetConnectorInstanceName(DataPool dataPool)
        {
            return GetAnnotationValue(dataPool.RootNode, ConnectorInstanceName);
        }

        /// <summary>
        /// Sets the connector file details in the Document root node.
        /// </summary>
        /// <param name="dataPool">The DataPool</param>
        /// <param name="connectorFileDetails">The connector file details</param>
        public static void SetConnectorFileDetails(DataPool dataPool, string connectorFileDetails)
        {
            SetAnnotationValue(dataPool.RootNode, ConnectorFileDetails, connectorFileDetails);
        }

        /// <summary>
        /// Gets the connector file details that were previously set into the Document root node.
        /// </summary>
        /// <param name="dataPool">The DataPool</param>
        /// <returns>The connector file details, if they could be found, otherwise null</returns>
        public static string GetConnectorFileDetails(DataPool dataPool)
        {
            return GetAnnotationValue(dataPool.RootNode, ConnectorFileDetails);
        }

        /// <summary>
        /// Gets the _SCAN_INDEX value from the Document's metadata
        /// </summary>
        /// <param name="dataPool">The Datapool object</param>
        /// <returns>The _SCAN_INDEX attribute value, or empty string</returns>
        public static string GetScanIndex(DataPool dataPool)
        {
            return GetScanAttribute(dataPool, "_SCAN_INDEX");
        }

        /// <summary>
        /// Gets the _SCAN_BATCH value from the Document's metadata
        /// </summary>
        /// <param name="dataPool">The Datapool object</param>
        /// <returns>The _SCAN_BATCH attribute value, or empty string</returns>
        public static string GetScanBatch(DataPool dataPool)
        {
            return GetScanAttribute(dataPool, "_SCAN_BATCH");
        }

        /// <summary>
        /// Creates the annotation on first use and overwrites it afterwards, so each key holds at
        /// most one annotation on the root node.
        /// </summary>
        private static void SetAnnotationValue(Document document, string annotationKey, string annotationValue)
        {
            var annotation = document.Annotations[annotationKey];
            if (annotation == null)
            {
                annotation = new Annotation(document.OwnerDataPool, annotationKey, annotationValue);
                document.Annotations.Add(annotation);
            }
            else
            {
                annotation.Value = annotationValue;
            }
        }

        /// <summary>
        /// Returns null when the key has never been set, which callers can tell apart from an empty
        /// stored value.
        /// </summary>
        private static string GetAnnotationValue(Document document, string annotationKey)
        {
            var annotation = document.Annotations[annotationKey];
            return (annotation != null) ? annotation.Value : null;
        }

        /// <summary>
        /// Any failure, including no matching node (a null datanode makes Text throw), is turned
        /// into an empty string, so callers never see an exception or null here.
        /// </summary>
        private static string GetScanAttribute(DataPool dataPool, string nodeName)
        {
            try
            {
                // The pattern matches the node name at any depth below some element, and
                // SelectSingleNode returns only the first match.
                var datanode = dataPool.RootNode.SelectSingleNode("//*/" + nodeName + "/value");
                return datanode.Text;
            }
            catch
            {
                return String.Empty;
            }
        }
    }
}
