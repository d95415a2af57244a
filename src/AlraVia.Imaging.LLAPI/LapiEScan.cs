using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// API wrapper for eScan specific commands.
    /// </summary>
    public class LapiEScan : LLSessionHolder
    {
        private Dictionary<long, string> m_UnsupportedSubtypes = new Dictionary<long, string>();
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="session">LLSession</param>
        public LapiEScan(LLSession session)
            : base(session)
        {
            // Loaded once per instance from the working directory; without the file no subtype is
            // treated as unsupported.
            LoadUnSupportedSubTypes();            
        }

        /// <summary>
        /// Gets the Additional info for a provided NodeID e.g. FolderPath
        /// </summary>
        /// <param name="nodeId">long Node ID</param>
        /// <returns>LLAssoc val</returns>
        [Obsolete("Development Marker")]
        public LLAssoc GetNodeAdditionalInfo(int nodeId)
        {
            return GetNodeAdditionalInfo((long)nodeId);
        }

        /// <summary>
        /// Gets the Additional info for a provided NodeID e.g. FolderPath
        /// </summary>
        /// <param name="nodeId">long Node ID</param>
        /// <returns>LLAssoc val</returns>
        public LLAssoc GetNodeAdditionalInfo(long nodeId)
        {
            LLResponseAssoc response = Session.Execute("GetNodeAdditionalInfo", new KeyValuePair<LLValue, LLValue>[]
			{
				LLDictionaryBase.CreateKeyValuePair("NodeID", new LLInteger(nodeId)),
			});

            LLAssoc objInfo = (LLAssoc)response["OBJINFO"];

            return objInfo;
        }

        /// <summary>
        /// Loads the list of LL Subtype which are not supported for Ipm Node Archiviing
        /// </summary>
        private void LoadUnSupportedSubTypes()
        {
            if (!File.Exists("LLSubtypes.xml"))
                return;

            XElement dataTypeElement = XElement.Load("LLSubtypes.xml");
            IEnumerable<XElement> llSubtypeFilterEntryList = dataTypeElement.Elements();

            foreach (XElement llSubtypeFilterEntry in llSubtypeFilterEntryList)
            {
                // Each child element must contain CanArchiveDocument, Id and Name. A missing
                // element throws NullReferenceException, and a duplicate Id among non-archivable
                // entries throws ArgumentException from Add.
                if (!Convert.ToBoolean(llSubtypeFilterEntry.Element("CanArchiveDocument").Value))
                {
                    // Id is parsed as a 32-bit int and then widened, so values outside the int
                    // range throw OverflowException.
                    m_UnsupportedSubtypes.Add((long)Convert.ToInt32(llSubtypeFilterEntry.Element("Id").Value), llSubtypeFilterEntry.Element("Name").Value);
                }
            }
        }

        /// <summary>
        /// Check whether valid subtype for ipm objects archiving or not.
        /// </summary>
        /// <param name="lSubtype">SubType of the Object</param>
        /// <returns>True if subtype is not supported for ipm object archiving else false</returns>
        public bool IsUnSupportedContainer(long lSubtype)
        {
            // Only subtypes listed with CanArchiveDocument false count as unsupported; unknown
            // subtypes return false.
            if (m_UnsupportedSubtypes.ContainsKey(lSubtype))
            {
                return true;
            }
            return false;
        }


        
    }


}
