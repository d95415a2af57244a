using System;
using System.Collections.Generic;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controllers
{
	public enum ControllerChildrenType { Unknown, Static, Dynamic }
	/// <summary>Whether a controller shows: Visible in the tree, where its descriptor asks for a tree node, and in lists; Invisible nowhere; Unavailable not even for choosing.</summary>
	public enum ControllerVisibility { Visible, Invisible, Unavailable }
	public enum AppControllerLoginResult { Success, Cancel }

	/// <summary>Which controllers an iterator visits and how.</summary>
	[Flags]
	public enum ControllerIteratorMode
	{
		PerformAll = 0x0,
		StaticControllers = 0x1,
		StaticNonAppControllers = 0x2,
		ExcludeAppControllers = 0x4,
		ExcludeChildrenOfDynamicControllers = 0x8,
		PerformExpand = 0x10,
		PerformButtonUp = 0x20
	}

	public delegate void BeforeChildControllerAddEventHandler(object sender, BeforeChildControllerAddEventArgs e);

	/// <summary>A node of the controller tree: it owns the views and actions of one model part.</summary>
	public interface IController
	{
		IController Parent { get; set; }
		ControllerCollection Children { get; }
		bool ChildrenExpanded { get; }
		ControllerChildrenType ChildrenType { get; }
		ControllerDescriptor Descriptor { get; }
		AppState AppState { get; }
		ViewCollection Views { get; }
		IModel Model { get; }
		IModelItem ModelItem { get; set; }
		IModelItem ModelItemWorkingCopy { get; }
		IModelItemCollection ModelItemCollection { get; }
		bool AllowModelUpdates { get; set; }
		string UniqueId { get; }
		string IconName { get; }
		string LowerOverlayIconName { get; }
		int InsertIndex { get; }
		InsertOrder InsertOrder { get; }
		bool IsModified { get; set; }
		bool ReadOnly { get; }
		ControllerVisibility Visibility { get; }
		ValidateErrorType ValidateErrorType { get; set; }
		ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg);
		OptionCollection GetOptions();
		IEnumerable<IController> GetIterator(ControllerIteratorMode controllerIteratorMode);
		void ProcessAppEvent(IAppEvent appEvent);
		bool SupportsModelItem(IModelItem mi);
		CommandCollection CreateRepairCommands(RepairOption options);
		void SetModifiedAndPropagateToParent(bool isModified);
		void ResetModifiedAndPropagateToChildren();
		void UpdateValidationState(ValidateErrorType validateErrorType);
		void CleanUp();
	}

	/// <summary>The controller of one application inside the Cafe main controller.</summary>
	public interface IAppController : IController
	{
		ISplashView SplashView { get; }
		List<MainMenuDescriptor> MainMenuDescriptors { get; }
		bool CanSave { get; }
		bool ProcessCommandLine(Dictionary<string, string> commandLineArguments);
		AppControllerLoginResult Login(Dictionary<string, string> commandLineArguments);
		bool Logout();
		bool Save();
	}
}
