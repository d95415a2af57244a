// Stand-in for the COM interop of the Windows Task Scheduler service (taskschd.dll), the members
// that the scan core's task helper calls. No Task Scheduler service runs on this machine: Connect
// fails as it does where the service is not reachable, and the helper then reports that no task ran.
using System.Runtime.InteropServices;

namespace Interop.TaskScheduler
{
	public enum _TASK_LOGON_TYPE { TASK_LOGON_NONE = 0, TASK_LOGON_PASSWORD = 1, TASK_LOGON_S4U = 2, TASK_LOGON_INTERACTIVE_TOKEN = 3 }
	public enum _TASK_RUNLEVEL { TASK_RUNLEVEL_LUA = 0, TASK_RUNLEVEL_HIGHEST = 1 }
	public enum _TASK_TRIGGER_TYPE2 { TASK_TRIGGER_REGISTRATION = 7 }
	public enum _TASK_ACTION_TYPE { TASK_ACTION_EXEC = 0 }

	public interface ITaskService
	{
		void Connect(object serverName, object user, object domain, object password);
		ITaskFolder GetFolder(string path);
		ITaskDefinition NewTask(uint flags);
	}

	public interface ITaskFolder
	{
		ITaskFolder CreateFolder(string subFolderName, object sddl);
		ITaskFolder GetFolder(string path);
		IRegisteredTaskCollection GetTasks(int flags);
		void DeleteTask(string name, int flags);
		IRegisteredTask RegisterTaskDefinition(string path, ITaskDefinition definition, int flags, object userId, object password, _TASK_LOGON_TYPE logonType, object sddl);
	}

	public interface IRegisteredTaskCollection
	{
		int Count { get; }
		IRegisteredTask this[object index] { get; }
	}

	public interface IRegisteredTask
	{
		string Name { get; }
		ITaskDefinition Definition { get; }
		object Run(object parameters);
	}

	public interface ITaskDefinition
	{
		IRegistrationInfo RegistrationInfo { get; }
		IPrincipal Principal { get; }
		ITaskSettings Settings { get; }
		ITriggerCollection Triggers { get; }
		IActionCollection Actions { get; }
	}

	public interface IRegistrationInfo
	{
		string Author { get; set; }
	}

	public interface IPrincipal
	{
		string Id { get; set; }
		string UserId { get; set; }
		_TASK_LOGON_TYPE LogonType { get; set; }
		_TASK_RUNLEVEL RunLevel { get; set; }
	}

	public interface ITaskSettings
	{
		bool StartWhenAvailable { get; set; }
	}

	public interface ITrigger
	{
		string Id { get; set; }
	}

	public interface IRegistrationTrigger : ITrigger
	{
	}

	public interface ITriggerCollection
	{
		ITrigger Create(_TASK_TRIGGER_TYPE2 type);
	}

	public interface IAction
	{
	}

	public interface IExecAction : IAction
	{
		string Path { get; set; }
		string Arguments { get; set; }
	}

	public interface IActionCollection
	{
		IAction Create(_TASK_ACTION_TYPE type);
	}

	public class TaskSchedulerClass : ITaskService
	{
		// SCHED_E_SERVICE_NOT_RUNNING
		private const int SCHED_E_SERVICE_NOT_RUNNING = unchecked((int)0x80041315);

		public void Connect(object serverName, object user, object domain, object password)
		{
			throw new COMException("The Task Scheduler service is not running.", SCHED_E_SERVICE_NOT_RUNNING);
		}

		public ITaskFolder GetFolder(string path)
		{
			throw new COMException("The Task Scheduler service is not running.", SCHED_E_SERVICE_NOT_RUNNING);
		}

		public ITaskDefinition NewTask(uint flags)
		{
			throw new COMException("The Task Scheduler service is not running.", SCHED_E_SERVICE_NOT_RUNNING);
		}
	}
}
