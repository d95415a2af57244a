/*
 * Represents the top-level document node of the XML data model. Each read of Resources or
 * SourceInstances builds a new collection from the shared dataPool and this node.
 * GetAllSourceInstances flattens the source instances, adding the variant instances held under
 * image pages. A nested debugger proxy shows the node's document members and lets several of them
 * be edited.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace DrabeTix.Data.Xml
{
    [XmlName("DrabeTix.Data")]
    [FieldParameter(XmlName = "DrabeTix.Data", IsComplexType = true, Hidden = true)]
    [DebuggerDisplay("RootNode {Name}")]
    [DebuggerTypeProxy(typeof(RootNodeDebugView))]
    public class RootNode : Document
    {
        /// <summary>
        /// Creates a node by name; both constructors pass straight to the Document base and add no
        /// state of their own.
        /// </summary>
        public RootNode(DataPool dataPool, string name)
          : base(dataPool, name)
        {
        }

        public RootNode(DataPool dataPool, XmlNode xmlNode)
          : base(dataPool, xmlNode)
        {
        }

        public ResourceCollection Resources
        {
          get
          {
            // Nothing is cached, so two reads return two distinct collection objects.
            return new ResourceCollection(dataPool, this);
          }
        }

        public SourceInstanceCollection SourceInstances
        {
          get
          {
            return new SourceInstanceCollection(dataPool, this);
          }
        }

        // Returns an array containing all SourceInstances of this RootNode 
        // also those in ImageSourceInstances.
        public SourceInstance[] GetAllSourceInstances()
        {
            // Each instance is followed by its page variants, in page order. For example, [A
            // (image: page 1 has v1 and v2, page 2 has v3), B] gives [A, v1, v2, v3, B].
            List<SourceInstance> results = new List<SourceInstance>();

            foreach (SourceInstance instance in SourceInstances)
            {
                results.Add(instance);

                // if this is an ImageSourceInstance, also add all children
                if (instance is ImageSourceInstance imageInstance)
                {
                    // PageInstance objects are not added. Only the variants under them are added,
                    // and those variants are not expanded any further.
                    foreach (PageInstance page in imageInstance.Pages)
                    {
                        foreach (VariantSourceInstance variant in page.Variants)
                        {
                            results.Add(variant);
                        }
                    }
                }
            }

            return results.ToArray();
        }

        /// <summary>
        /// Used by DebuggerTypeProxy, so the debugger shows these properties instead of RootNode's
        /// own members.
        /// </summary>
        private class RootNodeDebugView
        {
            private Document document;

            public RootNodeDebugView(Document document)
            {
                this.document = document;
            }

            public string Name
            {
                get
                {
                    return document.Name;
                }
                set
                {
                    // Editing Name in the debugger calls Rename and changes the underlying
                    // document.
                    document.Rename(value);
                }
            }

            public FieldCollection Fields
            {
                get
                {
                    return document.Fields;
                }
            }

            public SourceCollection Sources
            {
                get
                {
                    return document.Sources;
                }
            }

            public DocumentCollection Documents
            {
                get
                {
                    return document.Documents;
                }
            }

            public DataNodeCollection Alternatives
            {
                get
                {
                    return document.Alternatives;
                }
            }

            public AnnotationCollection Annotations
            {
                get
                {
                    return document.Annotations;
                }
            }

            public DataState State
            {
                get
                {
                    return document.State;
                }
                set
                {
                    // Setters write through to the document, so edits made while debugging change
                    // program state.
                    document.State = value;
                }
            }

            public string Producer
            {
                get
                {
                    return document.Producer;
                }
                set
                {
                    document.Producer = value;
                }
            }

            public string OuterXml
            {
                get
                {
                    // This is recomputed from the inner XML node on every read.
                    return document.InnerXmlNode.OuterXml;
                }
            }
        }
    }
}
