/*
 * Hands out exactly one file data context for a single pair of pool and schema paths. GetNextData
 * clears both paths after creating the context, so HasMoreData turns false and later calls return
 * null.
 */
using System;

using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    public class FileDataProvider : IDataProvider
    {

        /// <summary>
        /// Path for datapool once
        /// </summary>
        private string pathPool;
        /// <summary>
        /// Path for schema
        /// </summary>
        private string pathSchema;
        /// <summary>
        /// Store for unity container reference
        /// </summary>
        private readonly IUnityContainer services;

        public FileDataProvider(IUnityContainer services, string pathPool, string pathSchema)
        {
            this.services = services;
            this.pathPool = pathPool;
            this.pathSchema = pathSchema;
        }

        #region IDataProvider Members


        public bool HasMoreData
        {
            get
            {
                // Both paths must be non-empty; a provider built with either one missing has no
                // data from the start.
                return (!String.IsNullOrEmpty(this.pathPool)
                        && !String.IsNullOrEmpty(this.pathSchema));
            }
        }

        public IDataContext GetNextData()
        {
            if (!this.HasMoreData)
                return null;
            
            String p = this.pathPool;
            String s = this.pathSchema;
            // Clearing the fields is what ends the sequence after one context.
            this.pathPool = null;
            this.pathSchema = null;

            return new FileDataContext(this.services, this, p, s) as IDataContext;
        }

        public IDataContext SkipNextData(IDataContext idc)
        {
            return null;
        }
        #endregion
    }
}
