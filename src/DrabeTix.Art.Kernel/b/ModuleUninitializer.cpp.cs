/*
 * Keeps a process-wide stack of EventHandler callbacks and runs them when the application domain
 * unloads or the process exits. The static constructor creates the single instance, and its
 * private constructor subscribes one handler to both events. AddHandler pushes callbacks under a
 * shared lock, and SingletonDomainUnload replays them under the same lock. Because the base is a
 * Stack, the most recently added handler runs first.
 */
using System;
using System.Collections.Generic;

namespace b
{
    class ModuleUninitializer : System.Collections.Stack
    {
        static object @lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer = null;

        [System.Security.SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool t = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                // Enter with ref t records whether the lock was really taken, so finally releases
                // it only if acquired, even when an exception interrupts Enter.
                System.Threading.Monitor.Enter(@lock, ref t);
                // Prepares the handler for a constrained execution region, since it will run
                // during unload.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (t)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }


        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool t = false;
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref t);
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (t)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }
    }
}//ns
