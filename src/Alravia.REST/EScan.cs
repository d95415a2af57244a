#region NameSpace
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
#endregion
 
namespace Alravia.REST
{
    /// <summary>
    /// Implementation for the <see cref="IEScan"/> Interface.  
    /// It provides access to the EScanBin, E-Scan Client REST services, and allows the document to be archived.
    /// </summary>
    public class EScan : RestSessionHolder, IEScan
    {
        /// <summary>
        /// Keys are subtype ids and values their names from the file. The constructor fills it once
        /// and it is only read afterwards, so a changed file takes effect only in a new EScan.
        /// </summary>
        Dictionary<long, string> m_UnsupportedSubtypes = new Dictionary<long, string>(); // List of subtypes that cannot be archived through EScan

        #region Constructor

        /// <summary>
        /// Constructor method of <see cref="EScan"/> class.
        /// </summary>
        /// <param name="session">The session is a <see cref="IRestSession"/> Interface instance</param>
        /// <example>
        /// The session is established using the <see cref="OTAuthentication.LogOn"/> method.
        /// The Construction of the session allows the business functions to access the EScan Client
        /// service. 
        /// </example>
        public EScan(IRestSession session)
            : base(session)
        {
            // Load all unsupported subtypes 
            LoadUnSupportedSubTypes();
               
        }
        #endregion

        /// <summary>
        /// Loads the subtypes that cannot be archived from the local subtypes file, if it exists.
        /// </summary>
        private void LoadUnSupportedSubTypes()
        {
            // Check if LLSubtypes file exists
            if (!File.Exists("LLSubtypes.xml"))
            {
                // The path is relative and resolves against the process's current directory.
                // Without the file the dictionary stays empty and every subtype counts as
                // supported.
                return;
            }

            // Load llsubtypes file into local data member
            XElement xElement = XElement.Load("LLSubtypes.xml");
            // Each direct child is one subtype entry. It must hold Id, Name and CanArchiveDocument
            // children, or .Value throws NullReferenceException.
            IEnumerable<XElement> xUnSupportedSubTypes = xElement.Elements();

            // Cache subtypes for which archiving is not required
            foreach (var subTypesItem in xUnSupportedSubTypes)
            {
                // Convert.ToBoolean accepts only "True" or "False", ignoring case, and a repeated
                // Id makes Add throw. Either failure escapes from the constructor.
                if (!Convert.ToBoolean(subTypesItem.Element("CanArchiveDocument").Value))
                    m_UnsupportedSubtypes.Add(Convert.ToInt32(subTypesItem.Element("Id").Value), subTypesItem.Element("Name").Value);
            }        
        }

        ///<inheritdoc/> 
        public bool IsUnSupportedContainer(long lSubtype)
        {
            // returns true  if the subtype is there in the unspported subtype list , otherwise false            
            if (m_UnsupportedSubtypes.ContainsKey(lSubtype))
            {
                return true;
            }
            return false;
        }

        ///<inheritdoc/> 
        public JsonObject GetNodeAdditionalInfo(long nodeId)
        {
            string uri = Resource.Generate(RestVersion.V1, "escannodeinfo", "{0}");

            // The node id becomes a path segment of the V1 escannodeinfo resource.
            RestResult result = Session.Execute(string.Format(uri, nodeId), HttpVerbs.GET, null);

            return result.Result;

        }

    }
}
