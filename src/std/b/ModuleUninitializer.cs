/*
 * Process-wide stack of cleanup handlers that run when the application domain unloads or the
 * process exits. The static constructor creates the sole instance, and its private constructor
 * subscribes SingletonDomainUnload to both events. AddHandler pushes handlers and the unload
 * callback invokes them, both under one shared lock.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.Collections;

namespace b
{
    internal class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer;

        private static object @lock = new object();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockWasTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockWasTaken);
                // Prepares the handler in advance so it can run inside the constrained region at
                // unload time.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockWasTaken) Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }


        [SecuritySafeCritical]
        private ModuleUninitializer() : base()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Stack enumeration goes newest first: handlers added as A then B run as B then A,
                // and the lock keeps AddHandler from changing the stack mid-loop.
                foreach (EventHandler h in this)
                {
                    h(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
