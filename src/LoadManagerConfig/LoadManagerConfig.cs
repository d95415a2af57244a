using System;
using System.Reflection;
using DrabeTix.Cluster;
using Microsoft.Deployment.WindowsInstaller;

namespace LoadManagerConfig
{
    public class LoadManagerConfig
    {
        public void ChangeLoadManagerConfig(Session session, string installdir)
        {
            ActionResult result = ActionResult.Failure;
            // A null session is allowed; logging is then skipped.
            if (session != null)
                session.Log("Enter: ChangeLoadManagerConfig");
            Assembly clusterAssembly = Assembly.LoadFrom(System.IO.Path.Combine(installdir, "DrabeTix.Cluster.dll"));
            Type appType = clusterAssembly.GetType("DrabeTix.Cluster.IApplication");
            IApplication app = null;
            object clusterNodeSettings = null;
            for (int retry = 0; retry < 10; retry++)
            {
                //We have to call the remoting object until a call succeeds, because there is no
                //other way to find out when the remoting object has started
                app = (IApplication)Activator.GetObject(appType, "tcp://localhost:23000/DrabeTix.Cluster.Application");
                try
                {
                    if (app != null)
                    {
                        clusterNodeSettings = app.ClusterNodeSettings;
                    }
                }
                catch (Exception)
                {
                    app = null;
                }
                if (app != null)
                    break;
                //The service is not yet up, wait for a second and retry
                System.Threading.Thread.Sleep(1000);
            }
            if (app != null)
            {
                try
                {
#pragma warning disable 0618
                    Type dictType = clusterAssembly.GetType("DrabeTix.Cluster.ClusterNodeDictionary");
                    MethodInfo cloneMethodInfo = dictType.GetMethod("Clone");
                    if (cloneMethodInfo == null)
                    {
                        //Could not get the method "Clone"
                        if (session != null)
                            session.Log("Method \"Clone\" (DrabeTix.Cluster.dll) does not exist.");
                        throw new Exception("Method \"Clone\" (DrabeTix.Cluster.dll) does not exist.");
                    }

                    // Settings come from Clone on the service's current dictionary; this copy is what
                    // gets edited and written back.
                    ClusterNodeDictionary settings = (ClusterNodeDictionary)cloneMethodInfo.Invoke(clusterNodeSettings, null);

                    // The unboxing cast only works if the stored value is a boxed Int32; anything
                    // else throws InvalidCastException, which the catch below only logs.
                    if ((Int32)settings.Settings["resetCycle"] >= 500)
                    {
                        settings.Settings["resetCycle"] = 100;
                        // Settings are written back only when resetCycle was lowered, so values
                        // below 500 leave the service untouched.
                        app.ClusterNodeSettings = settings;
                    }
#pragma warning restore 0618
                }
                catch (Exception ex)
                {
                    if (session != null)
                        session.Log(ex.Message);
                }
                // Success is set even when the settings change failed, because failures inside the
                // try are only logged.
                result = ActionResult.Success;
            }
            else
            {
                // This is thrown outside the try, so it reaches the caller after ten attempts
                // about one second apart.
                throw new Exception("LoadManager not started within 10s.");
            }
            if (session != null)
                session.Log("Leave: ChangeLoadManagerConfig Return {0}", result.ToString());
        }
    }
}
