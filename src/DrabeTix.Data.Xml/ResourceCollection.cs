/*
 * A typed collection of Resource nodes kept under a "resources" XML container. It wraps the base
 * container collection with Resource-typed members and adds lookup by the id attribute. The id
 * indexer finds the child element by XPath and maps it back to a Resource through the data pool;
 * its setter replaces a matching element or appends a new one. Clean removes each resource that no
 * source instance of the pool's root node refers to.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;

namespace DrabeTix.Data.Xml
{
    [DebuggerDisplay("{Count} resources.")]
    public class ResourceCollection : DataNodeXmlContainerCollection
    {
        #region ctor
        internal ResourceCollection(DataPool dataPool, DataNode containerDataNode)
            : base(dataPool, containerDataNode, "resources")
        {
        }

        #endregion

        #region public methods
        public int Add(Resource element)
        {
            return base.Add(element);
        }

        new public Resource this[int index]
        {
            get
            {
                return (Resource)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        public void Remove(Resource element)
        {
            base.Remove(element);
        }

        /// <summary>
        /// Retrieves single element from collection given element id.
        /// </summary>
        /// <param name="id">Element id.</param>
        /// <returns>Reference on element with given id (null if such an element is not found).</returns>
        public Resource this[string id]
        {
            get
            {
                // If no container node exists yet, there are no resources, so the lookup yields
                // null.
                if (xmlContainerNode == null)
                    return null;

                // Matches any child element whose id attribute equals the given id, with the
                // literal built by DataNode.GetXpathStringForAttributeValue. Only the first match
                // in document order is returned.
                XmlNode elementNode = xmlContainerNode.SelectSingleNode(string.Format("*[@id={0}]", DataNode.GetXpathStringForAttributeValue(id)));
                return elementNode == null ? null : (Resource)dataPool.XmlToDataNode(elementNode);
            }
            set
            {
                // When there is no container, or no element with this id, the value is appended
                // through Add. The id argument is not written onto the value, so the stored
                // resource keeps its own id.
                if (xmlContainerNode == null)
                {
                    this.Add(value);
                    return;
                }
                XmlNode elementNode = xmlContainerNode.SelectSingleNode(string.Format("*[@id={0}]", DataNode.GetXpathStringForAttributeValue(id)));
                if (elementNode == null)
                {
                    this.Add(value);
                    return;
                }
                // The old XML node is swapped for the new one in place, so the position in the
                // container is kept.
                xmlContainerNode.ReplaceChild(value.InnerXmlNode, elementNode);
            }
        }

        public bool Contains(Resource element)
        {
            return base.Contains(element);
        }

        public int IndexOf(Resource element)
        {
            return base.IndexOf(element);
        }

        public void Insert(int index, Resource element)
        {
            base.Insert(index, element);
        }

        public void Clean()
        {
            SourceInstance[] insts = dataPool.RootNode.GetAllSourceInstances();

            List<Resource> resources = new List<Resource>();
            foreach (SourceInstance i in insts)
            {
                if(i.Resource != null)
                {
                    resources.Add(i.Resource);
                }
            }

            // Entries are compared by reference against the resources of all source instances.
            // After RemoveAt, i-- makes the loop re-check the entry that moved into the freed
            // slot. For example, if the first of three resources is unreferenced, RemoveAt(0)
            // runs, i goes to -1 and then back to 0, which now holds the former second entry.
            for (int i = 0; i < Count; i++)
            {
                bool found = false;
                foreach (Resource resource in resources)
                {
                    if ((object)resource == (object)this[i])
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    this.RemoveAt(i--);
                }
            }
        }

        #endregion

        #region DataNodeContainerCollection overrides
        protected override void OnValidate(object element)
        {
            base.OnValidate(element);

            // After the base checks, anything that is not a Resource is rejected with an
            // ArgumentException.
            if (!(element is Resource))
            {
                throw new ArgumentException("Element is not of type Resource.");
            }
        }
        #endregion
    }
}
