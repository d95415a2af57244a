using System;
using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    /// <summary>
    /// The business viewmodel for a <see cref="IDataProvider"/> model item.
    /// </summary>
    public class BusinessDataProvider : ViewModel, IDisposable
    {
        /// <summary>
        /// Creates a new instnace
        /// </summary>
        /// <param name="model">The business data context model.</param>
        public BusinessDataProvider(IUnityContainer services, BusinessApplication application, IDataProvider model) : base(services, application)
        {
            this.Model = model;
            this.State = ViewModelState.Ready;
        }

        /// <summary>
        /// Returns the parent viewmodel, the business application.
        /// </summary>
        public BusinessApplication Application
        {
            // Null when the parent is not a BusinessApplication.
            get { return this.Parent as BusinessApplication; }
        }

        /// <summary>
        /// Returns whether the data provider has more date to read.
        /// </summary>
        public bool HasMoreData
        {
            get { return this.Model.HasMoreData; }
        }

        /// <summary>
        /// Reads the next data context from the data provider
        /// </summary>
        public BusinessDataContext GetNextData()
        {
            try
            {
                // Null covers two cases alike: no more data or a null item from the source. An
                // exception of the source passes to the caller.
                if (!this.HasMoreData)
                {
                    return null;
                }
                else
                {
                    IDataContext c = this.Model.GetNextData();
                    if (c == null)
                    {
                        return null;
                    }
                    // Each item is parented to this viewmodel and gets a new wrapper on every
                    // read.
                    return new BusinessDataContext(this.Services, this, c);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Skips the next data context from the data provider
        /// </summary>
        public BusinessDataContext SkipNextData(IDataContext idc)
        {
            try
            {
                // The source is always advanced before the end check, so a skip that consumes the
                // last item still happens but yields null.
                IDataContext c = this.Model.SkipNextData(idc);
                if (!this.HasMoreData)
                {
                    return null;
                }
                if (c == null)
                {
                    return null;
                }
                return new BusinessDataContext(this.Services, this, c);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the attached model element.
        /// </summary>
        public IDataProvider Model
        {
            get;
            private set;
        }

        #region IDisposable Members

        /// <summary>
        /// Implements IDisposable.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the viewmodel. Releases any associated model element.
        /// </summary>
        /// <param name="disposing">True if called from <see cref="Dispose()"/>, False if called from finalizers</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.Model != null)
            {
                // Only the reference is dropped. Afterwards HasMoreData, GetNextData and
                // SkipNextData throw NullReferenceException.
                this.Model = null;
            }
        }
        #endregion
    }
}
