using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DrabeTix.Runtime.HotFolders.Library;
using DrabeTix.Runtime.HotFolders.Library.LogInfo;
using DrabeTix.Runtime.HotFolders.Helper;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Runtime.HotFolders.Connectors.Properties;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

using Logger = DrabeTix.Diagnostics.Tracing.Tracer;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    /// <summary>
    /// Connector implementation for <see cref="DrabeTix.Runtime.HotFolders.Library.HotFolders">HotFolders</see> to be used with the <see cref="DrabeTix.SharePoint">SharePoint</see> system.
    /// </summary>
    public class SharepointConnector : IConnector
    {
        #region Ivars
        private Dictionary<string, string> libraryDocumentNames;
        private SharePointConnectorConfiguration configuration;
        private SharePointServer sharePointServer;
        private BaseList sharePointList;
        #endregion

        #region IConnector interface members
        /// <summary>
        /// Gets the connector type display name.
        /// </summary>
        /// <value>The connector type display name.</value>
        public string DisplayName
        {
            get { return "SharePoint"; }
        }

        /// <summary>
        /// Gets the type of the connector configuration control.
        /// </summary>
        /// <value>The type of the connector configuration control.</value>
        public Type ConfigurationControlType
        {
            get { return typeof(SharePointConfigurationControl); }
        }

        /// <summary>
        /// Gets the unique connector indication GUID.
        /// </summary>
        /// <value>The unique connector indication GUID.</value>
        public Guid Guid
        {
            get { return new Guid("{4B3F5509-2974-4c54-89D3-A0390B205561}"); }
        }

        /// <summary>
        /// Gets the library document names count.
        /// </summary>
        /// <value>The library document names count.</value>
        public int LibraryDocumentNamesCount
        {
            get { return libraryDocumentNames.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether connector needs finished informations.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if connector needs finished informations; otherwise, <c>false</c>.
        /// </value>
        public bool NeedFinishedInformations
        {
            get { return false; }
        }

        /// <summary>
        /// Sets the current connector configuration of the connector instance.
        /// </summary>
        /// <value>The connector configuration.</value>
        public void SetConfiguration(IConnectorConfiguration config)
        {

            configuration = (SharePointConnectorConfiguration)config;
            sharePointServer = configuration.CurrentUserMode ? new SharePointServer() : new SharePointServer(configuration.User, Cryptography.Decrypt(configuration.Password));
            sharePointList = sharePointServer.GetList(configuration.SourceListInformation);
        }

        /// <summary>
        /// Checks the connector configuration.
        /// </summary>
        /// <param name="configuration">The connector configuration.</param>
        public void CheckConfiguration(IConnectorConfiguration configuration)
        {
            SharePointConnectorConfiguration config = (SharePointConnectorConfiguration)configuration;
        }

        /// <summary>
        /// Gets the document count.
        /// </summary>
        /// <returns>Returns the document count or -1, if document count is unknown.</returns>
        public int GetDocumentCount()
        {
            return -1;
        }

        public bool NewInstanceEnabled
        {
            get { return true; }
        }
        
        /// <summary>
        /// Gets the current documents.
        /// </summary>
        /// <returns>Returns an array of available documents.</returns>
        public string[] GetCurrentDocuments()
        {
            if (configuration == null)
            {
                throw new InvalidOperationException("No configuration");
            }
            string[] documentIDs = null;
            string[] documentNames = null;
            sharePointList.GetItemInfos(out documentIDs, out documentNames);
            if (sharePointList is DocumentLibrary)
            {
                libraryDocumentNames = new Dictionary<string, string>();
                for (int i = 0; i <= documentIDs.GetUpperBound(0); i++)
                {
                    libraryDocumentNames.Add(documentIDs[i], documentNames[i]);
                }
            }
            return documentIDs;
        }
              
        /// <summary>
        /// Gets the requested document.
        /// </summary>
        /// <param name="documentID">The document ID.</param>
        /// <returns></returns>
        public object GetDocument(string documentID)
        {
            if (configuration == null)
            {
                throw new InvalidOperationException("No configuration");
            }
            string documentName = string.Empty;
            string extension = string.Empty;
            string url = string.Empty;
            MemoryStream memoryStream = null;
            bool bDocumentFound = true;

            #region Get url and extension of the requested document
            
            if (sharePointList is CustomList)
            {
                CustomList customList = sharePointList as CustomList;
                string[] urls = customList.GetAttachmentURLs(documentID);
                if (urls.Length > 0)
                {
                    url = urls[0];
                }
                else
                {                    
                    bDocumentFound = false;
                }
            }
            else
            {
                url = string.Format("{0}/{1}/{2}", configuration.SourceListInformation.Url, configuration.SourceListInformation.Title, libraryDocumentNames[documentID]);
            }
            #endregion

            #region Create MemoryStream document if document found
            if (bDocumentFound)
            {
                byte[] document = sharePointList.GetDocument(url);
                memoryStream = new MemoryStream(document);
                documentName = Path.GetFileName(url);
                extension = GetFileExtentionWithoutDot(url);
 
            }
            #endregion

            if (!bDocumentFound)
            {
                throw new FileNotFoundException(string.Format("No attachment found for item {0}", documentID));
            }

            #region Create connector pool with resource ans set Name and Details annotations
            DataPool pool = new DataPool();
            // Create a resource and add it to the root node. The root node is always available 
            if (SitemapInfo.GetSitemapHotSpotCompatibility(configuration.SiteMap) == 35)
            {
                Resource resource = new Resource(pool, documentName, memoryStream, false);
                pool.RootNode.Resources.Add(resource);
                // Create an image source for that resource
                ImageSource source = new ImageSource(pool, resource);
                // Add that source to the source attributes on the root node
                pool.RootNode.Sources.Add(source);
            }
            else
            {
                string resourceName = documentName;
                foreach (char invalidChar in Path.GetInvalidPathChars())
                    resourceName = resourceName.Replace(invalidChar, '_');

                resourceName = Path.GetFileNameWithoutExtension(resourceName);
                
                // Create a resource and add it to the root node. The root node is always available 
                Resource resource = new Resource(pool, resourceName, memoryStream, false);
                pool.RootNode.Resources.Add(resource);

                // Create an image source for that resource
                ImageSource source = new ImageSource(pool, resource);
                // Add that source to the source attributes on the root node
                pool.RootNode.Sources.Add(source);

                // Create a name annotation
                pool.RootNode.Annotations.Add(new Annotation(pool, "Name", resourceName));

                Annotation annotationDetails = new Annotation(pool, "Details", resourceName);
                pool.RootNode.Annotations.Add(annotationDetails);
            }
            #endregion
            return pool;
        }

        /// <summary>
        /// Removes document from DrabeTix.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        public void RemoveDocument(string documentId)
        {
            if (configuration == null)
            {
                throw new InvalidOperationException("No configuration");
            }

            if (sharePointList is CustomList)
            {
                ((CustomList)sharePointList).RemoveDocument(documentId);
            }
            else
            {
                
            ((DocumentLibrary)sharePointList).RemoveDocument(documentId, libraryDocumentNames[documentId]);
            }
        }

        /// <summary>
        /// Gets an empty configuration.
        /// </summary>
        /// <returns></returns>
        public IConnectorConfiguration GetEmptyConfiguration()
        {
            return new SharePointConnectorConfiguration(Guid.NewGuid());
        }

        /// <summary>
        /// Gets the current configuration.
        /// </summary>
        /// <returns></returns>
        public IConnectorConfiguration GetCurrentConfiguration()
        {
            return configuration;
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <returns></returns>
        public byte[] GetIcon()
        {
            Stream stream = new MemoryStream();
            Resources.SharepointUsers.Save(stream);
            return ((MemoryStream) stream).ToArray();
        }

        /// <summary>
        /// Called when [finished].
        /// </summary>
        /// <param name="args">The <see cref="DrabeTix.Runtime.HotFolders.Library.FinishedArgs"/> instance containing the event data.</param>
        public void OnFinished(FinishedArgs args)
        {
            throw new NotSupportedException();
        }


        #endregion

        
        /// <summary>
        /// Initializes a new instance of the <see cref="SharepointConnector"/> class.
        /// </summary>
        public SharepointConnector()
        {
            configuration = new SharePointConnectorConfiguration();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SharepointConnector"/> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public SharepointConnector(SharePointConnectorConfiguration config)
        {
            SetConfiguration(config);
        }

       

        private string GetFileExtentionWithoutDot(string filename)
        {
            //Don't waste any time with null strings.
            if (string.IsNullOrEmpty(filename))
                return filename;

            string ext = Path.GetExtension(filename);
            if (ext.Length > 0 && ext[0] == '.')   //If the first character is a '.' get rid of it.
                ext = ext.Remove(0, 1);

            return ext;
        }
    }
}
