using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace AlraVia.Imaging.LLAPI.Base
{
    /// <summary>
    /// If <see cref="MaximumConcurrentCalls"/> is greater than zero, instantiation of this class 
    /// will block, if this maximum number of instances exists at the same time; otherwise the 
    /// number of instances is not tracked. This way clients of the 
    /// Livelink API DLL can ensure the Livelink server load does not exceed normal levels.
    /// </summary>
    public class ServerCallLimiter : IDisposable
    {
        /// <summary>
        /// Only instances that actually waited release a slot, so changing MaximumConcurrentCalls
        /// to 0 later does not release unacquired slots.
        /// </summary>
        private readonly bool acquired;
        private static readonly object m_semaphoreLock = new object();
        /// <summary>
        /// The "Global\\" prefix makes the semaphore shared by every process in the machine's
        /// sessions, so the limit applies machine-wide.
        /// </summary>
        private static readonly string SemaphoreName = "Global\\" + typeof(ServerCallLimiter).FullName;
        private static int m_maximumConcurrentCalls;
        private static Semaphore m_semaphore;

        /// <summary>
        /// Waits for a free server call slot if calls are limited.
        /// </summary>
        /// <see cref="MaximumConcurrentCalls" />
        public ServerCallLimiter()
        {
            if (MaximumConcurrentCalls > 0)
            {
                // Blocks with no timeout until a slot frees; each instance must be disposed or the
                // slot stays taken.
                Semaphore.WaitOne();
                acquired = true;
            }
        }

        void IDisposable.Dispose()
        {
            if (acquired)
            {
                m_semaphore.Release();
            }
        }

        /// <summary>
        /// If positive, this is the number of server API call API objects that can exist concurrently;
        /// otherwise instances will neither block nor be counted. Defaults to 0.
        /// </summary>
        public static int MaximumConcurrentCalls
        {
            get
            {
                return m_maximumConcurrentCalls;
            }
            set
            {
                // A new value does not resize a semaphore that already exists; its count stays as
                // it was when first created.
                Interlocked.Exchange(ref m_maximumConcurrentCalls, value);
            }
        }

        private static Semaphore Semaphore
        {
            get
            {
                // Double-checked locking creates the semaphore once even when many threads call it
                // first at the same time.
                if (m_semaphore == null)
                {
					lock(m_semaphoreLock)
					{
						if(m_semaphore == null)
							m_semaphore = CreateSemaphore();
					}
				}
                return m_semaphore;
            }
        }

        private static Semaphore CreateSemaphore()
        {
            var securitySetting = new SemaphoreSecurity();
            // S-1-1-0 is the well-known Everyone SID, letting processes under other accounts open
            // and use the same semaphore.
            var everyoneID = new SecurityIdentifier("S-1-1-0"); // Everyone SID ID
            securitySetting.AddAccessRule(new SemaphoreAccessRule(everyoneID, SemaphoreRights.Modify | SemaphoreRights.Synchronize, AccessControlType.Allow));

            bool createdNew;
            // If the named semaphore already exists, the existing one is opened and its count
            // kept; createdNew is not used.
            return new Semaphore(MaximumConcurrentCalls, MaximumConcurrentCalls, SemaphoreName, out createdNew, securitySetting);
        }
    }
}
