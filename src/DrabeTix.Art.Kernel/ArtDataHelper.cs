using System;
using System.Xml;
using System.IO;
using DrabeTix.Data.Xml;
using DrabeTix.Art.KernelUnmanaged;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Offers some static methods for a comfortable access to DataServer-data
    /// </summary>
    public class ArtDataHelper
    {
        /// <summary>
        ///     Imports an Image into a Document
        /// </summary>
        public static void ImportImage(Document doc, ImageSource image)
        {
            // Clone is only valid inside the same data pool; a node from another pool must be
            // imported into the target pool before it can be added.
            if (doc.OwnerDataPool == image.OwnerDataPool)
            {
                // Image im selben Pool - D.h. Clone kann benutzt werden
                doc.Sources.Add((Source) image.Clone()); // ImageSource ist abstract.
            }
            else
            {
                // Image in anderem Pool -> Import
                IDataNode importedNode = doc.OwnerDataPool.ImportNode(image);
                // The cast to Source is needed because ImageSource is abstract; the imported node
                // keeps its concrete subtype.
                doc.Sources.Add((Source) importedNode); // ImageSource ist abstract.
            }
        }

        /// <summary>
        ///     Gets the first page-wide FullTextVariant that is assigned
        ///     to this image an puts its content into an XmlDocument.
        /// </summary>
        public static XmlDocument ReadFulltext(ImageSource image)
        {
            // Stays null when the image has no page instance or no full-text variant, so callers
            // must check for null.
            XmlDocument retVal = null;
            FullTextVariantInstance fullTextVariant = null;
            PageInstance pageInstance = image.PageInstance;

            if (pageInstance != null)
            {
                string variantName = SourceInstance.DefaultVariantName_FullText;
                // Only the default full-text variant name is looked up; other variants on the page
                // are ignored.
                fullTextVariant = (FullTextVariantInstance) pageInstance.Variants[variantName];
            }

            if (fullTextVariant != null)
            {
                // The variant's raw bytes are parsed as XML; malformed content makes Load throw an
                // XmlException.
                MemoryStream msOut = new MemoryStream(fullTextVariant.ReadBytes());
                retVal = new XmlDocument();
                retVal.Load(msOut);
            }

            return retVal;
        }

        /// <summary>
        ///     Test whether any fulltext parts were imported
        /// </summary>
        public static bool HasFullTexts(Document doc)
        {
            bool result = false;

            // The foreach casts every source to ImageSource, so a source of another type throws
            // InvalidCastException here.
            foreach (ImageSource image in doc.Sources)
            {
                if (image == null)
                    continue;

                PageInstance pageInstance = image.PageInstance;

                if (pageInstance != null)
                {
                    string variantName = SourceInstance.DefaultVariantName_FullText;

                    if ((FullTextVariantInstance) pageInstance.Variants[variantName] != null)
                    {
                        // Stops at the first page that has a full-text variant; one page is enough
                        // for true, and an empty source list gives false.
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     Add a subfield to a field of a specified type with a specified value.
        /// </summary>
        public static Field AppendSubField( Field field, string name, string value, ValueType zone, string typeName)
        {
            // Builds an assembly-qualified name from the namespace, e.g. typeName "TextField"
            // gives "DrabeTix.Data.Xml.TextField,DrabeTix.Data.Xml". An unknown name makes GetType
            // return null, and CreateInstance then throws.
            Type classType = Type.GetType( string.Format("{0}.{1},{0}", "DrabeTix.Data.Xml", typeName));
            // The chosen type needs a constructor taking (data pool, name, value, zone) in this
            // order.
            Field subField = 
                (Field)Activator.CreateInstance(
                    classType, 
                    new object[] {field.OwnerDataPool, name, value, zone });
            field.Fields.Add(subField);

            return subField;
        }

        /// <summary>
        ///     Extracts the string from an ART-Node
        /// </summary>
        /// <param name="subNodeName">Name of the ART-Node</param>
        /// <returns>String from ART-Node. Empty string, if node is not found</returns>
        public static string GetArtSubNodeText(string subNodeName, DataNode node)
        {
            // An empty string, not null, is returned when either the ART node or the requested
            // child is missing.
            string retVal = "";

            // get ART-cluster-children
            DataNode artCluster = (DataNode)node.SelectSingleNode("ART");

            if (artCluster != null)
            {
                // get SUCCESSOR-nodes
                DataNode subNode = (DataNode)artCluster.SelectSingleNode(subNodeName);
                if (subNode != null)
                    retVal = subNode.Text;
            }

            return retVal;
        }

        /// <summary>
        ///     Sets a SUCCESSOR-Node of an ART-Node with child text.
        ///     If subNodeText is null, an existing node will be deleted
        /// </summary>
        /// <param name="subNodeName">Name of the ART's SUCCESSOR-Node</param>
        /// <param name="subNodeText">Text of the SUCCECSOR-Node</param>
        /// <param name="createArtNode">create ART-Node if it does not exist</param>
        public static void SetArtSubNodeText(string subNodeName, Field field, string subNodeText, bool createArtNode)
        {
            // create ART if specified
            if (createArtNode)
                CreateArtNode(field);

            // get ART-node
            DataNode artNode = (DataNode)field.SelectSingleNode("ART");

            // Without createArtNode and with no existing ART node, nothing is changed, not even a
            // delete.
            if (artNode != null)
            {
                // get or create subNode node
                DataNode jumpNode = (DataNode)artNode.SelectSingleNode(subNodeName);

                // A null text means delete: the child is removed if present and nothing is
                // created.
                if (subNodeText == null)
                {
                    if (jumpNode != null)
                        artNode.ChildNodes.Remove(jumpNode);
                    return;
                }

                if (jumpNode != null)
                    jumpNode.Text = subNodeText;
                else
                {
                    // New nodes must be created in the field's own data pool before they are added
                    // to it.
                    jumpNode = new DataNode(field.OwnerDataPool, subNodeName);
                    jumpNode.Text = subNodeText;
                    artNode.ChildNodes.Add(jumpNode);
                }
            }
        }

        /// <summary>
        ///     Creates an ART-Node if it does not exist
        /// </summary>
        public static void CreateArtNode(DataNode node)
        {
            DataNode artNode = (DataNode)node.SelectSingleNode("ART");
            // Only one ART node is kept per node, so repeated calls do not add duplicates.
            if (artNode == null)
            {
                artNode = new DataNode(node.OwnerDataPool, "ART");
                node.ChildNodes.Add(artNode);
            }
        }

    }
}
