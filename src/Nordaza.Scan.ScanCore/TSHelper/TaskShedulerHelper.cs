using System;
using System.Runtime.InteropServices;
using Interop.TaskScheduler;
using System.Security.Principal;
using System.Diagnostics;
using System.ComponentModel;
using Nordaza.Scan.Security;
using Nordaza.Scan.DocumentModel;
using Nordaza.Clients.CommonLibrary;
using System.IO;

namespace Nordaza.Scan.ScanCore.TSHelper
{
    /// <summary>
    /// Registers and runs per-user tasks under a dedicated folder of the local Task Scheduler.
    /// Failures are logged and reported as null or false, never thrown to the caller.
    /// </summary>
    public class TaskShedulerHelper
    {
        /// <summary>
        /// ITaskService object. We need to connect to this instance.
        /// </summary>
        ITaskService taskService;
        string scanFolderPath = "\\AlraVia\\Scan";

        /// <summary>
        /// Connect to task scheduler
        /// </summary>
        /// <returns></returns>
        private bool ConnectToTaskSheduler()
        {
            // The connection is cached. After a failed attempt taskService is not null, so later
            // calls return true without connecting again.
            if (taskService != null)
                return true;

            Trace.WriteLine("Connecting to Task Scheduler", LogLevel.LOGDEBUG);
            try
            {
                taskService = new TaskSchedulerClass();
                // using null strings here as we would like to conenct to local task scheduler.
                // For remote computer we would need to impersonate for that specific connection
                taskService.Connect(null, null, null, null);
                return true;
            }
            catch
            {
                // The last Win32 error is read after a managed exception, so the logged text may
                // not describe this failure.
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGDEBUG);
            }
            return false;
        }

        /// <summary>
        /// Create a AlraVia\Scan folder. After this call we would have task folder added to Scan folder
        /// </summary>
        /// <returns></returns>
        private ITaskFolder CreateTaskFolder()
        {
            if (!ConnectToTaskSheduler())
            {
                return null;
            }
            // connect task folder to root folder
            ITaskFolder rootFolder = taskService.GetFolder("\\");
            ITaskFolder taskFolder = null;
            
            try
            {
                // CreateFolder throws if the folder already exists. In that case this method
                // returns null instead of the existing folder.
                rootFolder.CreateFolder(scanFolderPath, null);
                 taskFolder = rootFolder.GetFolder(scanFolderPath);
            }
            catch 
            {
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGERROR);
            }

            return taskFolder;
        }

        /// <summary>
        /// Get Scan task folder
        /// </summary>
        /// <returns></returns>
        private ITaskFolder GetTaskFolder()
        {
            if (!ConnectToTaskSheduler())
            {
                return null;
            }

            ITaskFolder rootFolder = taskService.GetFolder("\\");
            ITaskFolder taskFolder = null;
            try
            {
                taskFolder = rootFolder.GetFolder(scanFolderPath);
                return taskFolder;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Get or Create task folder
        /// </summary>
        /// <returns></returns>
        private ITaskFolder GetorCreateTaskFolder()
        {
            if (!ConnectToTaskSheduler())
            {
                return null;
            }
            ITaskFolder taskFolder = GetTaskFolder();
            if (taskFolder == null)
            {
                taskFolder = CreateTaskFolder();
            }
            return taskFolder;
        }
        
        /// <summary>
        /// Get registered task details
        /// </summary>
        /// <param name="taskName"></param>
        /// <returns></returns>
        private IRegisteredTask GetRegisteredTask(string taskName)
        {
            if (!ConnectToTaskSheduler())
            {
                return null;
            }

            try
            {
                ITaskFolder taskFolder = GetorCreateTaskFolder();
                if (taskFolder == null)
                {
                    return null;
                }
                // The COM collection is 1-based, so item i+1 is read for loop index i.
                IRegisteredTaskCollection tasks = taskFolder.GetTasks(0);
                for (int i = 0; i < tasks.Count; i++)
                {
                    IRegisteredTask task = tasks[i + 1];
                    if (task != null)
                    {
                        if (task.Name.Equals(taskName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            ITaskDefinition def = task.Definition;
                            string userId = WindowsIdentity.GetCurrent().Name;

                            // A task with this name that is owned by another user is deleted and
                            // reported as missing. The caller then registers a new one under the
                            // current user.
                            if (def.Principal.UserId.Equals(userId, StringComparison.InvariantCultureIgnoreCase)) //same user
                            {
                                return task;
                            }
                            else
                            {
                                taskFolder.DeleteTask(taskName, 0);
                                return null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGERROR);
                Trace.WriteLine(ex.Message, LogLevel.LOGERROR);
            }

            return null;
        }

        /// <summary>
        /// Create task definition
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="exePath"></param>
        /// <param name="cmdargs"></param>
        /// <returns></returns>
        private ITaskDefinition CreateTaskDefinition(string taskName, string exePath, string cmdargs)
        {
            if (!ConnectToTaskSheduler())
            {
                return null;
            }

            try
            {
                ITaskDefinition task = taskService.NewTask(0);
                IRegistrationInfo regInfo = task.RegistrationInfo;
                //reg info
                regInfo.Author = taskName;

                // Principal definition
                Interop.TaskScheduler.IPrincipal principal = task.Principal;
                principal.Id = taskName + "_Principal";
                // The interactive token with the LUA run level makes the task run in the logged-on
                // user's session with limited rights. It therefore starts only while that user is
                // logged on.
                principal.LogonType = _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN;
                // Run with limited user rights
                principal.RunLevel = _TASK_RUNLEVEL.TASK_RUNLEVEL_LUA;       

                // Task Setting
                ITaskSettings ts = task.Settings;
                ts.StartWhenAvailable = false;

                // Trigger & action list
                ITriggerCollection coll = task.Triggers;
                // The registration trigger starts the task once, right after it is registered.
                // This is why the caller treats successful registration as the first run.
                IRegistrationTrigger regTrigger = coll.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_REGISTRATION) as IRegistrationTrigger;
                if (regTrigger == null) 
                    throw new Exception("IRegistrationTrigger registrationTrigger is null");
                
                regTrigger.Id = taskName + "_Trigger";

                IActionCollection actions = task.Actions;
                // need to make this action to exe

                IExecAction execAction = actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC) as IExecAction;
                if (execAction == null) 
                    throw new Exception("IExecAction execAction is null"); 
                // exe path
                // cmd args
                execAction.Path = exePath;
                execAction.Arguments = cmdargs;

                return task;
            }
            catch
            {
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGERROR);
            }
            return null;
        }

        /// <summary>
        /// Run registered task
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="exePath"></param>
        /// <param name="cmdargs"></param>
        /// <returns></returns>
        public bool RunRegisteredTask(string taskName, string exePath, string cmdargs)
        {
            Trace.WriteLine("Sending mail using MAPIUtil task", LogLevel.LOGDEBUG);
            try
            {
                if (!ConnectToTaskSheduler())
                {
                    return false;
                }

                //Check if same task is already registered
                IRegisteredTask task = GetRegisteredTask(taskName);

                if (task != null)
                {
                    Trace.WriteLine("Registered task found: Running..", LogLevel.LOGDEBUG);
                }

                // A task that is not found is created. A registered one is updated with a new
                // definition of the current exePath and cmdargs, so its registration trigger
                // starts it again with them.
                ITaskDefinition taskDef = CreateTaskDefinition(taskName, exePath, cmdargs);
                if (taskDef == null)
                {
                    return false;
                }

                // ok task created, register the task now
                // Connect to TaskFolder, first get task or create
                ITaskFolder taskFolder = GetorCreateTaskFolder();
                if (taskFolder == null)
                {
                    return false;
                }

                // No user or password is given, so the task is registered for the calling user's
                // interactive token and never stores credentials.
                task = taskFolder.RegisterTaskDefinition(taskName,
                    taskDef,
                    task == null ? 0 : 6, //creation flags, or create or update
                    null, //user id
                    null, //password
                    _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN,
                    null //sddl
                    );
                if (task != null)
                {
                    Trace.WriteLine("New task registered successfully", LogLevel.LOGDEBUG);
                    return true; // registered & run
                }
            }
            catch (Exception ex)
            {
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGERROR);
                Trace.WriteLine(ex.Message, LogLevel.LOGERROR);
            }
            return false;
        }

        /// <summary>
        /// Delete registered task
        /// </summary>
        /// <param name="taskName"></param>
        public void DeleteRegisteredTask(string taskName)
        {
            //not required for non-admins
            UserRights ur = new UserRights();
            if (!ur.IsUserAdministrator(false))
            {   
                return;
            }

            if (!ConnectToTaskSheduler())
            {
                return;
            }
            try
            {
                ITaskFolder taskFolder = GetTaskFolder();   
                if (taskFolder == null)
                {
                    return;
                }

                IRegisteredTaskCollection tasks =  taskFolder.GetTasks(0);
                for (int i = 0; i < tasks.Count; i++)
                {
                    IRegisteredTask task = tasks[i+1];
                    if (task != null)
                    {
                        if (task.Name.Equals(taskName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            taskFolder.DeleteTask(taskName, 0);
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                string msg = new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error()).Message;
                Trace.WriteLine(msg, LogLevel.LOGDEBUG);
            }
        }

    }
}
