/*
 * Feeds the flow one file data context per path in a given list, with every context sharing one
 * schema path. The queue is filled from the array at construction and drained in the array's order
 * by GetNextData.
 */
using System;
using System.Collections.Generic;

using Microsoft.Practices.Unity;


namespace Lorvidex.Data
{
    /// <summary>
    /// Enumerates all data pools as files in the specified list 
    /// for processing by the flow
    /// </summary>
    public class FilesDataProvider : IDataProvider
    {
        private readonly string pathSchema;
        private readonly Queue<String> files;
        private readonly IUnityContainer services;

        public FilesDataProvider(IUnityContainer services, string[] pathPools, String pathSchema)
        {
            this.services = services;
            this.pathSchema = pathSchema;
            // The Queue constructor copies the entries, so later changes to the array do not reach
            // the provider; a null array throws here.
            this.files = new Queue<string>(pathPools);
        }

        #region IDataProvider Members

        public bool HasMoreData
        {
            get { return (this.files.Count > 0); }
        }

        public virtual IDataContext GetNextData()
        {
            if (!this.HasMoreData)
                return null;

            // Paths come off the front. For example, {a, b} gives a, then b, then null.
            return new FileDataContext(this.services, this, this.files.Dequeue(), this.pathSchema) as IDataContext;
        }

        public IDataContext SkipNextData(IDataContext idc)
        {
            return null;
        }
        #endregion

    }
}
