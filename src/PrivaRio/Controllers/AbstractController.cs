/*
 * Binds one model item, and lazily a working copy of it, to a tree of child controllers built from
 * descriptors by reflection, and keeps views, validation state and modified state in step with
 * that tree. Assigning ModelItem subscribes to the item's change and state events. Reading
 * Children builds the child list on demand, either one controller per visible collection entry or
 * one per static descriptor. Model change events then add or remove children and their
 * view-container entries. Validation and modified state roll upward through UpdateValidationState
 * and SetModifiedAndPropagateToParent, and app events are forwarded to the parent until one
 * handles them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Controllers
{
	/// <summary>
	/// Base controller for every node in the controller tree. A subclass becomes dynamic by
	/// overriding ModelItemCollection and static otherwise, and it customizes behaviour through the
	/// virtual hooks.
	/// </summary>
	public class AbstractController : IController
	{
		/// <summary>
		/// Incremented in the constructor and decremented only when the finalizer runs. It
		/// therefore counts instances the garbage collector has not yet finalized, not instances
		/// that are still in use after CleanUp.
		/// </summary>
		public static int InstanceCount;
		/// <summary>
		/// Raised by FireBeforeChildControllerAdd before a child controller is created for a
		/// visible model item. A handler that sets Cancel makes the caller skip that item.
		/// </summary>
		public event BeforeChildControllerAddEventHandler BeforeChildControllerAdd;
		
		/// <summary>
		/// Context-menu action that gathers the validation errors of the controller's model-item
		/// subtree and of its expanded children, then shows them as one information message.
		/// </summary>
		private class ShowInternalErrorsAction : AbstractAction
		{
			private AbstractController controller;

			public ShowInternalErrorsAction(AbstractController controller)
			{
				this.controller = controller;
				text = "Show Error Details";
				multiMode = ActionMultiMode.None;
				MainMenuOrder = ActionMainMenuOrder.Edit;
				SubMenuMergeOrder = ActionMergeOrder.Pos90;
			}

			/// <summary>
			/// At most 51 descriptions are appended. With 60 error items, i reaches 51 after the
			/// 51st item, so the 52nd iteration writes the truncation marker and stops.
			/// </summary>
			public override void Execute()
			{
				System.Collections.ArrayList modelItems = controller.CollectErrorItemsRecursive();
				string errorDescr = string.Empty;
				int i = 0;
				foreach (AbstractModelItem modelItem in modelItems)
				{
					if (50 < i)
					{
						errorDescr += "...\r\n";
						errorDescr += "[" + IXCafe.GetString("AbstractController.ShowInternalErrorDetails.RemainderTruncated") + "]";
						break;
					}
					errorDescr += modelItem.LastValidateError.Description;
					errorDescr += "\r\n";
					i++;
				}

                // Trim drops the trailing line break. The string is empty when no item was
                // collected or every description was blank, and the fallback text is shown
                // instead.
                errorDescr = errorDescr.Trim();
				if (errorDescr == "")
				{
					errorDescr = IXCafe.GetString("AbstractController.ShowInternalErrorDetails.UnavailableText");
				}
				// The message is routed through ProcessAppEvent, which climbs parent controllers
				// until one of them handles it.
				MessageEvent mev = new MessageEvent(controller, errorDescr, MessageEventType.Information);
				controller.ProcessAppEvent(mev);
			}

			/// <summary>
			/// Executable and Visible use the same test, so the action appears and is enabled only
			/// while the controller carries a validation error.
			/// </summary>
			public override bool Executable
			{
				get
				{
					return (controller.ValidateErrorType != ValidateErrorType.None);
				}
			}

			public override bool Visible
			{
				get
				{
					return (controller.ValidateErrorType != ValidateErrorType.None);
				}
			}
		}

		/// <summary>
		/// Set when child expansion or a working-copy update throws a CafeException. While it is
		/// non-null, Children no longer tries to expand, and the failing list stays as it is.
		/// </summary>
		protected System.Exception error;
		protected IModel model;
		protected IModelItem modelItem;
		/// <summary>
		/// Created on first read of ModelItemWorkingCopy. It is cleaned up and dropped whenever
		/// ModelItem is reassigned.
		/// </summary>
		private IModelItem modelItemWorkingCopy;
		private AppState appState;
		/// <summary>
		/// A null descriptor makes Children mark the controller as expanded without building any
		/// children.
		/// </summary>
		internal ControllerDescriptor descriptor;
		private ViewCollection views;
		private IController parent;
		protected ControllerCollection children;
		/// <summary>
		/// True once Children has built the list. The ModelItem setter resets it, and
		/// HandleCollectionModelItemModified also sets it.
		/// </summary>
		private bool childrenExpanded;
		/// <summary>
		/// The handler delegates are stored so that the ModelItem setter and CleanUp can
		/// unsubscribe exactly what was subscribed.
		/// </summary>
		private ModelItemChangedHandler modelItemChangedHandler;
		private ModelItemStateChangedHandler modelItemStateChangedHandler;
		private ModelItemChangedHandler modelItemWorkingCopyChangedHandler;
		private AfterOptionChangeEventHandler appStateOptionChangeHandler;
		private ValidateErrorType validateErrorType;
		private bool allowValidateModelItem = true;
		/// <summary>
		/// Explicit modified flag. IsModified ORs it with the state of the model item.
		/// </summary>
		private bool isModified;
		protected string iconName;
		protected string modifyCommandText = string.Empty;
		/// <summary>
		/// Applied to the command built in Modify, unless it is None.
		/// </summary>
		protected CommandUpdateHint modifyCommandUpdateHint;
		private bool allowModelUpdates = true;
		/// <summary>
		/// When false, SetModifiedAndPropagateToParent updates this controller but does not notify
		/// the parent.
		/// </summary>
		protected bool propagateSetModifiedState = true;
		/// <summary>
		/// When true, a request to clear the modified state is overridden if any expanded child
		/// still reports IsModified.
		/// </summary>
		protected bool checkModifiedOfChildControllers;
		/// <summary>
		/// Set at the end of CheckConsistency and cleared by ClearConsistencyChecked. When the
		/// parent has it set, assigning a new ModelItem runs CheckConsistency at once.
		/// </summary>
		protected bool hasConsistencyChecked;

		/// <summary>
		/// CreateControllerInstance passes model, modelItem, appState, descriptor and the parent in
		/// exactly this order. Any controller class named in a descriptor needs a public
		/// constructor with this signature.
		/// </summary>
		public AbstractController(
			IModel model,
			IModelItem modelItem,
			AppState appState,
			ControllerDescriptor descriptor,
			IController parent)
		{
			AbstractController.InstanceCount++;

			this.model = model;
			this.appState = appState;
			this.descriptor = descriptor;
			views = new ViewCollection();
			this.parent = parent;
			children = new ControllerCollection();

			// The option handler is subscribed before the item is assigned, and CleanUp removes it
			// again.
			if (AppState != null)
			{
				appStateOptionChangeHandler = new AfterOptionChangeEventHandler(AppState_OptionChange);
				AppState.AfterOptionChange += appStateOptionChangeHandler;
			}
			// Assigning through the property, not the field, subscribes the item's events and may
			// run the consistency check.
			ModelItem = modelItem;
		}

		~AbstractController()
		{
			AbstractController.InstanceCount--;
		}

		/// <summary>
		/// Collects its own subtree first, then the results of children, but only when the children
		/// are already expanded. It never forces expansion. Duplicates are skipped with
		/// ArrayList.Contains.
		/// </summary>
		private ArrayList CollectErrorItemsRecursive()
		{
			ArrayList modelItems = CollectErrorItemsRecursive(ModelItem);

			if (ChildrenExpanded)
			{
				foreach (AbstractController child in Children)
				{
					ArrayList childModelItems = child.CollectErrorItemsRecursive();
					foreach (AbstractModelItem childModelItem in childModelItems)
					{
						if (!modelItems.Contains(childModelItem))
						{
							modelItems.Add(childModelItem);
						}
					}
				}
			}

			return modelItems;
		}

		/// <summary>
		/// An AbstractModelItem is walked through GetSubItems, which excludes by-reference entries.
		/// Any other item is enumerated as IEnumerable, unless it is in the SavedAndNotLoaded
		/// state, in which case its sub-items are skipped.
		/// </summary>
		private ArrayList CollectErrorItemsRecursive(IModelItem modelItem)
		{
			ArrayList modelItems = new ArrayList();
			AbstractModelItem amModelItem = modelItem as AbstractModelItem;
			if ((amModelItem != null) && (amModelItem.LastValidateError != null))
			{
				modelItems.Add(amModelItem);
			}
			IEnumerable subItems = null;
			if (amModelItem != null)
			{
				subItems = amModelItem.GetSubItems(EnumerationMode.ExcludeByReference | EnumerationMode.IncludeAll);
			}
			else if (modelItem.State != ModelItemState.SavedAndNotLoaded)
			{
				subItems = modelItem as IEnumerable;
			}

			if (subItems != null)
			{
				// Every enumerated element is cast to IModelItem, so the sub-item sequences must
				// contain only model items.
				foreach (IModelItem subItem in subItems)
				{
					ArrayList subModelItems = CollectErrorItemsRecursive(subItem);
					foreach (AbstractModelItem subModelItem in subModelItems)
					{
						if (!modelItems.Contains(subModelItem))
						{
							modelItems.Add(subModelItem);
						}
					}
				}
			}

			return modelItems;
		}

		/// <summary>
		/// The ModelItem setter calls this after each assignment. The handler stored here is the
		/// one the setter removes on the next assignment.
		/// </summary>
		protected void RegisterForStateChangedEvents()
		{
			if (modelItem != null)
			{
				modelItemStateChangedHandler = new ModelItemStateChangedHandler(ModelItem_StateChanged);
				modelItem.StateChanged += modelItemStateChangedHandler;
			}
		}

		/// <summary>
		/// Dynamic when ModelItemCollection is non-null, which only a subclass override can
		/// produce. Static when only ModelItem is set. Unknown when neither is set.
		/// </summary>
		public virtual ControllerChildrenType ChildrenType
		{
			get
			{
				ControllerChildrenType childrenType = ControllerChildrenType.Unknown;
				if (ModelItemCollection != null)
				{
					childrenType = ControllerChildrenType.Dynamic;
				}
				else if (ModelItem != null)
				{
					childrenType = ControllerChildrenType.Static;
				}
				return childrenType;
			}
		}

		public IModel Model
		{
			get { return model; }
		}

		/// <summary>
		/// The setter first cleans up and drops all children, unsubscribes from the old item and
		/// the old working copy, and discards the copy. Only then does it attach the new item.
		/// Assigning null, as CleanUp does, only tears down. Assigning the same item again also
		/// rebuilds everything.
		/// </summary>
		public virtual IModelItem ModelItem
		{
			get { return modelItem; }
			set
			{
				foreach (IController child in children)
				{
					child.CleanUp();
				}
				children.Clear();
				childrenExpanded = false;

				if (modelItemChangedHandler != null)
				{
					// The handler and modelItem are set together, so a non-null handler means the
					// old item is still there to unsubscribe from.
					modelItem.Changed -= modelItemChangedHandler;
					modelItemChangedHandler = null;
				}

				if (modelItemStateChangedHandler != null)
				{
					modelItem.StateChanged -= modelItemStateChangedHandler;
					modelItemStateChangedHandler = null;
				}

				if (modelItemWorkingCopyChangedHandler != null)
				{
					modelItemWorkingCopy.Changed -= modelItemWorkingCopyChangedHandler;
					modelItemWorkingCopyChangedHandler = null;
				}

				modelItem = null;
				if (modelItemWorkingCopy != null)
				{
					modelItemWorkingCopy.CleanUp();
					modelItemWorkingCopy = null;
				}

				if (value != null)
				{
					modelItem = value;

					modelItemChangedHandler = new ModelItemChangedHandler(ModelItem_Changed);
					modelItem.Changed += modelItemChangedHandler;

					RegisterForStateChangedEvents();

					// Controllers created under a parent that has already been checked validate
					// themselves immediately. CheckConsistency() propagates the result to the
					// parent.
					var iContoller = parent as AbstractController;
					if (iContoller != null && iContoller.hasConsistencyChecked)
					{
						CheckConsistency();
					}
				}
			}
		}

		/// <summary>
		/// Returns null here, which keeps ChildrenType Static unless a subclass overrides it.
		/// </summary>
		public virtual IModelItemCollection ModelItemCollection
		{
			get { return null; }
		}

		/// <summary>
		/// Builds the copy on first access and subscribes to its changes. If
		/// CreateModelItemWorkingCopy returns null, the next read tries again.
		/// </summary>
		public virtual IModelItem ModelItemWorkingCopy
		{
			get
			{
				if ((modelItemWorkingCopy == null) && (modelItem != null))
				{
					modelItemWorkingCopy = CreateModelItemWorkingCopy();
					if (modelItemWorkingCopy != null)
					{
						modelItemWorkingCopyChangedHandler = new ModelItemChangedHandler(ModelItemWorkingCopy_Changed);
						modelItemWorkingCopy.Changed += modelItemWorkingCopyChangedHandler;
					}
				}
				return modelItemWorkingCopy;
			}
		}

		/// <summary>
		/// Hook that runs inside UpdateWorkingCopy before the copy is refreshed.
		/// </summary>
		protected virtual void BeforeUpdateWorkingCopy()
		{
		}

		/// <summary>
		/// Hook that runs inside UpdateWorkingCopy after the copy is refreshed.
		/// </summary>
		protected virtual void AfterUpdateWorkingCopy()
		{
		}

		/// <summary>
		/// Refreshes the copy only when the item is connected and has a parent item. Reading
		/// ModelItemWorkingCopy creates the copy if needed. Returns null when these conditions fail
		/// or when a CafeException occurs. Such an exception sets Internal validation state, stores
		/// the error (which blocks later child expansion) and reports it. Other exceptions
		/// propagate to the caller.
		/// </summary>
		public IModelItem UpdateWorkingCopy()
		{
			try
			{
				if ((modelItem != null) && modelItem.Connected && modelItem.ParentItem != null)
				{
					BeforeUpdateWorkingCopy();
					IModelItem miWorkingCopy = ModelItemWorkingCopy;
					if (miWorkingCopy != null)
					{
						miWorkingCopy.UpdateFrom(modelItem, CopyMode.Update);
					}
					AfterUpdateWorkingCopy();
					return miWorkingCopy;
				}
			}
			catch (CafeException cafeException)
			{
				UpdateValidationState(ValidateErrorType.Internal);
				error = cafeException;
				ProcessAppEvent(new MessageEvent(this,
					IXCafe.FormatString("AbstractController.UpdateModelItemFailed", (ModelItem.Identifier == null ? "unknown item" : ModelItem.Identifier)),
					cafeException,
					MessageEventType.SystemErrorDetails));
			}
			return null;
		}

		/// <summary>
		/// With ignoreIfNotExist set and no copy yet, it returns null without creating a copy or
		/// calling the hooks.
		/// </summary>
		public IModelItem UpdateWorkingCopy(bool ignoreIfNotExist)
		{
			if (!ignoreIfNotExist || (modelItemWorkingCopy != null))
			{
				return UpdateWorkingCopy();
			}
			return null;
		}

		public bool HasModelItemWorkingCopy
		{
			get { return (modelItemWorkingCopy != null); }
		}

		public AppState AppState
		{
			get { return appState; }
		}

		public ControllerDescriptor Descriptor
		{
			get { return descriptor; }
		}

		public ViewCollection Views
		{
			get { return views; }
		}

		/// <summary>
		/// Starts at Parent, not at this controller, and climbs until it reaches an IAppController
		/// or the root. It returns null when the root is not an app controller, and also when this
		/// controller has no parent.
		/// </summary>
		public IAppController App
		{
			get
			{
				IController controller = Parent;
				if (controller != null)
				{
					while ((controller.Parent != null) && !(controller is IAppController))
					{
						controller = controller.Parent;
					}
					return controller as IAppController;
				}
				return null;
			}
		}

		public IController Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		/// <summary>
		/// Builds children lazily on first read. For a dynamic controller, each visible collection
		/// entry that is not cancelled by the event first tries GetMatchingControllerDescriptor,
		/// then each child descriptor in order, until one yields a controller. After that, embedded
		/// static descriptors are added once each. For a static controller, every child descriptor
		/// is added once. Finally, a modified child marks this controller modified as well.
		/// </summary>
		public ControllerCollection Children
		{
			get
			{
				try
				{
                    // Without a descriptor there is nothing to build from, so the controller
                    // counts as expanded with whatever list it already holds.
                    if ((!childrenExpanded) && (descriptor == null))
					{
						childrenExpanded = true;
					}
					
                    if (error == null && !childrenExpanded)
					{
						if (ChildrenType == ControllerChildrenType.Dynamic)
						{
						    try
							{
								if (ModelItemCollection != null)
								{
									foreach (IModelItem childModelItem in ModelItemCollection)
									{
										if (childModelItem.ModelItemVisibility == ModelItemVisibility.Visible)
										{
											BeforeChildControllerAddEventArgs e = FireBeforeChildControllerAdd(childModelItem);
											if ((e == null) || (e.Cancel == false))
											{
												bool isMatching = false;
												ControllerDescriptor matchingDescriptor = GetMatchingControllerDescriptor(childModelItem);
												if (matchingDescriptor != null)
												{
													IController newController = AddDynamicChildController(matchingDescriptor, childModelItem);
													if (newController != null)
													{
														isMatching = true;
													}
												}
												
                                                if (!isMatching)
												{
												    // descriptor is non-null here, because a null
												    // descriptor already set childrenExpanded and
												    // skipped this block.
												    foreach (ControllerDescriptor childDescriptor in descriptor.Children)
                                                    {
                                                        IController newController = AddDynamicChildController(childDescriptor, childModelItem);
                                                        if (newController != null)
                                                        {
                                                            isMatching = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!isMatching)
													{
														// The base HandleNoMatchingChildControllerFound
														// returns false. The first unmatched entry therefore
														// stops the scan, and later entries get no
														// controller.
														if (!HandleNoMatchingChildControllerFound(childModelItem))
														{
															break;
														}
													}
												}
											}
										}
									}
								}
								
                                // Embedded static descriptors are appended after the dynamic
                                // entries. Already-added descriptors are detected by comparing
                                // descriptor references.
                                foreach (ControllerDescriptor childDescriptor in Descriptor.Children)
                                {
                                    // Note: For static children you must use another place to set the
                                    // 'matchingDescriptor ' as you did in the previous AddDynamicChild
                                    if (childDescriptor.ActionType == ControllerActionType.Embedded)
                                    {
                                        bool isAlreadyAdded = false;
                                        foreach (IController addedChild in children)
                                        {
                                            if (addedChild.Descriptor == childDescriptor)
                                            {
                                                isAlreadyAdded = true;
                                                break;
                                            }
                                        }
                                        // OnBeforeAddStaticChildController lets a subclass veto
                                        // each static child.
                                        if (!isAlreadyAdded && OnBeforeAddStaticChildController(childDescriptor, null))
                                            AddStaticChildController(childDescriptor, null);
                                    }
                                }
                            }
							catch (System.Exception ex)
							{
								// In dynamic children, the Controller of those objects is interdependent from the content of the ModelItems
								// This exception itself is not a fatal exception. We just cannot retrieve the correct number of the children and from what type they are.
								CafeLog.WriteMessage(LogType.UserError, ex, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"), false);
							}
						}
						else
						{
							foreach (ControllerDescriptor childDescriptor in Descriptor.Children)
							{
								bool isAlreadyAdded = false;
								foreach (IController addedChild in children)
								{
									if (addedChild.Descriptor == childDescriptor)
									{
										isAlreadyAdded = true;
										break;
									}
								}
								if (!isAlreadyAdded && OnBeforeAddStaticChildController(childDescriptor, null))
								    AddStaticChildController(childDescriptor, null);
							}
						}
						// Set even when some children failed to build, so a later read does not
						// retry.
						childrenExpanded = true;
						// After expansion, any modified child marks this controller as modified
						// and notifies the parent.
						if (!isModified)
						{
							foreach (IController child in children)
							{
								if (child.IsModified)
								{
									SetModifiedAndPropagateToParent(true);
									break;
								}
							}
						}
					}
				}
				catch (CafeException cafeException)
				{
					// A CafeException from the static branch or from the type checks is stored and
					// reported. The dynamic branch logs and swallows its own exceptions.
					error = cafeException;
					ProcessAppEvent(new MessageEvent(this,
						IXCafe.FormatString("AbstractController.UpdateModelItemFailed", (ModelItem.Identifier == null ? "unknown item" : ModelItem.Identifier)),
						cafeException,
						MessageEventType.SystemErrorDetails));
				}

				return children;
			}
		}

		/// <summary>
		/// Lazy depth-first walk, evaluated only as the result is enumerated. Each test masks one
		/// flag and compares the result with PerformAll. PerformButtonUp yields a controller after
		/// its children, otherwise before them. Children are visited only if already expanded, or
		/// when PerformExpand is given, because reading Children builds them.
		/// </summary>
		public IEnumerable<IController> GetIterator(ControllerIteratorMode controllerIteratorMode)
		{
			IController ctrl = this;

			bool doEnter = true;

			// exclude app controller
			if (doEnter && (controllerIteratorMode & ControllerIteratorMode.ExcludeAppControllers) != ControllerIteratorMode.PerformAll)
			{
				// With ExcludeAppControllers, an app controller and its whole subtree are skipped.
				// Started at an app controller, the walk yields nothing.
				if (ctrl is IAppController)
				{
					doEnter = false;
				}
			}

			if (doEnter)
			{
				// exclude children of dynamic controllers
				bool doIterateChildren =
					((controllerIteratorMode & ControllerIteratorMode.ExcludeChildrenOfDynamicControllers) == ControllerIteratorMode.PerformAll)
					|| (Descriptor == null)
					|| (ChildrenType == ControllerChildrenType.Static);

				if ((controllerIteratorMode & ControllerIteratorMode.PerformButtonUp) == ControllerIteratorMode.PerformAll)
				{
					yield return this;
				}
				if (doIterateChildren && (ChildrenExpanded || ((controllerIteratorMode & ControllerIteratorMode.PerformExpand) != ControllerIteratorMode.PerformAll)))
				{
					foreach (IController child in Children)
					{
						foreach (IController nextController in child.GetIterator(controllerIteratorMode))
						{
							yield return nextController;
						}
					}
				}
				if ((controllerIteratorMode & ControllerIteratorMode.PerformButtonUp) != ControllerIteratorMode.PerformAll)
				{
					yield return this;
				}
			}
		}

		/// <summary>
		/// Hook for dynamic children. Returning null makes Children fall back to trying each child
		/// descriptor in order.
		/// </summary>
		protected virtual ControllerDescriptor GetMatchingControllerDescriptor(IModelItem modelItem)
		{
			return null;
		}

		protected virtual bool AllowValidateModelItem
		{
			get { return allowValidateModelItem; }
		}

		/// <summary>
		/// Used by GetActions. When the controller is not expanded, it adds only the embedded
		/// static children and leaves childrenExpanded false, so no dynamic children are built just
		/// to collect actions. The full Children read later skips these children through its
		/// descriptor check.
		/// </summary>
		private ControllerCollection ChildrenForActions
		{
			get
			{
				try
				{
					if ((!childrenExpanded) && (descriptor != null) &&(error == null))
					{
						foreach (ControllerDescriptor childDescriptor in Descriptor.Children)
						{
							// Note: For static children you must use another place to set the
							// 'matchingDescriptor ' as you did in the previous AddDynamicChild
							if (childDescriptor.ActionType == ControllerActionType.Embedded)
							{
								bool isAlreadyAdded = false;
								foreach (IController addedChild in children)
								{
									if (addedChild.Descriptor == childDescriptor)
									{
										isAlreadyAdded = true;
										break;
									}
								}
								if (!isAlreadyAdded && OnBeforeAddStaticChildController(childDescriptor, null))
								    AddStaticChildController(childDescriptor, null);
							}
						}
						return children;
					}
					else
					{
						return Children;
					}
				}
				catch (CafeException cafeException)
				{
					error = cafeException;
					ProcessAppEvent(new MessageEvent(this,
						IXCafe.FormatString("AbstractController.UpdateModelItemFailed", (ModelItem.Identifier == null ? "unknown item" : ModelItem.Identifier)),
						cafeException,
						MessageEventType.SystemErrorDetails));
				}
				return children;
			}
		}

		public bool ChildrenExpanded
		{
			get { return childrenExpanded; }
		}

		public virtual string IconName
		{
			get { return iconName; }
		}

		public virtual string LowerOverlayIconName
		{
			get { return ""; }
		}

		public virtual string ModifyCommandText
		{
			get { return modifyCommandText; }
		}

		/// <summary>
		/// Sorted under a dynamic parent, and Bottom under a static parent or with no parent.
		/// AddViewContainerItems passes this value to each view container.
		/// </summary>
		public virtual InsertOrder InsertOrder
		{
			get
			{
				if (parent != null)
				{
					if (parent.ChildrenType != ControllerChildrenType.Dynamic)
					{
						return InsertOrder.Bottom;
					}
					else
					{
						return InsertOrder.Sorted;
					}
				}
				else
				{
					return InsertOrder.Bottom;
				}
			}
		}

		/// <summary>
		/// Read by AddViewContainerItems only when InsertOrder is Index.
		/// </summary>
		public virtual int InsertIndex
		{
			get { return -1; }
		}

		/// <summary>
		/// Reacts only to its own item. A false result can still be turned into true inside
		/// SetModifiedAndPropagateToParent.
		/// </summary>
		public virtual void OnModifiedChanged(IModelItem changedModelItem)
		{
			if (modelItem == changedModelItem)
			{
				SetModifiedAndPropagateToParent(IsControllerRelevantModified(changedModelItem));
			}
		}

		/// <summary>
		/// Returns actions only when a model item is set. The menu actions are added as one nested
		/// collection, and only for ContextMenu in the Context context or MainMenu in the Static
		/// context. Embedded child actions are added directly.
		/// </summary>
		public virtual ActionCollection GetActions(
			ActionType actionType,
			ActionContext actionContext,
			object arg)
		{
			ActionCollection actions = new ActionCollection();
			if (modelItem != null)
			{
				ActionCollection menuActions = new ActionCollection();
				
				if (descriptor != null)
				{
					IAction pasteAction = null;
                    foreach (IController child in ChildrenForActions)
					{
						if (child.Descriptor.ActionType == AlraVia.Cafe.Config.ControllerActionType.Embedded)
						{
							ActionCollection childActions = child.GetActions(actionType, actionContext, arg);
							foreach (IAction childAction in childActions)
							{
								// Only one paste action survives, and it is added after the other
								// child actions. A kept paste action is replaced only while it is
								// not executable. For children A (not executable), B (executable)
								// and C (executable), A is taken, then replaced by B, and B is
								// kept. If none is executable, the last one wins.
								if (childAction.Id == "EditPasteActionId")
								{
									if ((pasteAction == null) || !pasteAction.Executable)
									{
										pasteAction = childAction;
									}
								}
                                else
								{
									actions.Add(childAction);
								}
							}
						}
					}
					if (pasteAction != null)
					{
						actions.Add(pasteAction);
					}
					// Every Tool-area view of the descriptor contributes a show/hide action.
					foreach (ViewDescriptor viewDescriptor in descriptor.ViewDescriptors)
					{
						if (viewDescriptor.AreaType == AreaType.Tool)
						{
							menuActions.Add(new ViewShowHideAction(this, viewDescriptor));
						}
					}
				}

				switch (actionContext)
				{
				case ActionContext.Context:
					if (actionType == ActionType.ContextMenu)
					{
						// The error-details entry is offered only by controllers that are not
						// embedded.
						if ((validateErrorType != ValidateErrorType.None) && ((descriptor == null) || (descriptor.ActionType != ControllerActionType.Embedded)))
						{
							menuActions.Add(new ShowInternalErrorsAction(this));
						}
						actions.Add(menuActions);
					}
					break;
				case ActionContext.Static:
					if (actionType == ActionType.MainMenu)
					{
						actions.Add(menuActions);
					}
					break;
				}
			}

			return actions;
		}

		public virtual OptionCollection GetOptions()
		{
			return null;
		}

		/// <summary>
		/// Forwards the event to the parent. A root that does not override this method only writes
		/// a trace line, so the event is otherwise dropped.
		/// </summary>
		public virtual void ProcessAppEvent(IAppEvent appEvent)
		{
			if (parent != null)
			{
				parent.ProcessAppEvent(appEvent);
			}
			else
			{
				System.Diagnostics.Trace.WriteLine("No parent controller set to perform ProcessAppEvent");
			}
		}

		public virtual bool SupportsModelItem(IModelItem mi)
		{
			return true;
		}

		public virtual ControllerVisibility Visibility
		{
			get { return ControllerVisibility.Visible; }
		}

		/// <summary>
		/// Clears ModelItem first, which cleans up all children and unsubscribes from the item,
		/// then removes the option handler and detaches from the parent. After this,
		/// ProcessAppEvent reaches no one.
		/// </summary>
		public virtual void CleanUp()
		{
			ModelItem = null;
			if (appStateOptionChangeHandler != null)
			{
				AppState.AfterOptionChange -= appStateOptionChangeHandler;
				appStateOptionChangeHandler = null;
			}
			parent = null;
		}

		public virtual ValidateErrorType ValidateErrorType
		{
			get { return validateErrorType; }
			set { validateErrorType = value; }
		}

		public virtual bool ReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// True when the explicit flag is set or the item's state counts as modified according to
		/// IsControllerRelevantModified.
		/// </summary>
		public virtual bool IsModified
		{
			get
			{
				bool bIsModified = isModified;
				if (!bIsModified && (ModelItem != null))
				{
					bIsModified = IsControllerRelevantModified(ModelItem);
				}
				return bIsModified;
			}
			set { isModified = value; }
		}

		/// <summary>
		/// Stores the new type. If the comparison returns -1 against the old type, the old level
		/// cannot simply be dropped. The level is rebuilt from a fresh validation of its own item,
		/// then from its children, then from its property views, re-checking after each source.
		/// Each scan stops at the first result other than Warning. The final value is then pushed
		/// to the parent, which repeats this process. For example, a child that drops from Error to
		/// None leaves the parent at Error if another child still has Error.
		/// </summary>
		public virtual void UpdateValidationState(ValidateErrorType validateErrorType)
		{
			ValidateErrorType oldValidateErrorType = ValidateErrorType;
			ValidateErrorType = validateErrorType;
			if (-1 == ValidateError.CompareValidateErrorTypes(ValidateErrorType, oldValidateErrorType))
			{
				if ((ModelItem != null) && (ModelItem.LastValidateError != null))
				{
					ModelItem.Validate(ValidateMode.Normal, true);

                    ValidateErrorType errType = ModelItem.LastValidateError?.ValidateErrorType ?? ValidateErrorType.None;
					ValidateErrorType = ValidateError.MaxValidateErrorType(ValidateErrorType, errType);
				}
				if (-1 == ValidateError.CompareValidateErrorTypes(ValidateErrorType, oldValidateErrorType))
				{
					foreach (IController child in children)
					{
						if (child.ValidateErrorType != ValidateErrorType.None)
						{
							ValidateErrorType = ValidateError.MaxValidateErrorType(ValidateErrorType, child.ValidateErrorType);
							if (ValidateErrorType != ValidateErrorType.Warning)
							{
								break;
							}
						}
					}
					if (-1 == ValidateError.CompareValidateErrorTypes(ValidateErrorType, oldValidateErrorType))
					{
						foreach (IView view in this.Views)
						{
							if (view is BasePropertyView && ((view as BasePropertyView).ValidateErrorType != ValidateErrorType.None))
							{
								ValidateErrorType = ValidateError.MaxValidateErrorType(ValidateErrorType, (view as BasePropertyView).ValidateErrorType);
								if (ValidateErrorType != ValidateErrorType.Warning)
								{
									break;
								}
							}
						}
					}
				}
			}
			UpdateErrorIconViews();

			if (Parent != null)
			{
				Parent.UpdateValidationState(this.validateErrorType);
			}
		}

		/// <summary>
		/// Rebuilds the level only from the children, not from its own item. It climbs to the
		/// parent only while the value keeps changing.
		/// </summary>
		public virtual void RefreshErrorState()
		{
			ValidateErrorType oldErrorState = ValidateErrorType;
			ValidateErrorType = ValidateErrorType.None;

			foreach (AbstractController child in children)
			{
				ValidateErrorType = ValidateError.MaxValidateErrorType(ValidateErrorType, child.ValidateErrorType);
			}

			if (oldErrorState != ValidateErrorType)
			{
				UpdateErrorIconViews();

				if ((Parent != null) && (Parent is AbstractController))
				{
					(Parent as AbstractController).RefreshErrorState();
				}
			}
		}

		public virtual void ClearErrorState()
		{
			// This controller is set to None before the children are cleared. Each child then sees
			// a parent that is already clear and skips calling back into UpdateValidationState.
			ValidateErrorType = ValidateErrorType.None;

			foreach (AbstractController child in children)
			{
				child.ClearErrorState();
			}

			UpdateErrorIconViews();

			// The parent recomputes only if it currently shows an error. Its UpdateValidationState
			// continues up the chain.
			if ((Parent != null) && (Parent.ValidateErrorType != ValidateErrorType.None))
			{
				Parent.UpdateValidationState(ValidateErrorType.None);
			}
		}

		/// <summary>
		/// Only list-view items and tree nodes among the views refresh their overlay icons.
		/// </summary>
		public virtual void UpdateErrorIconViews()
		{
			foreach (IView view in views)
			{
				if (view is CafeListViewItem)
				{
					CafeListViewItem cafeListViewItem = view as CafeListViewItem;
					cafeListViewItem.UpdateOverlayIcon();
				}
				else if (view is CafeTreeNode)
				{
					CafeTreeNode cafeTreeNode = view as CafeTreeNode;
					cafeTreeNode.UpdateOverlayIcon();
				}
			}
		}

		public void CheckConsistency()
		{
			CheckConsistency(true);
		}

		/// <summary>
		/// Validates its own item in Integrity mode when the parent's item is a by-reference
		/// collection, otherwise in Normal mode. ModelItem must be set when AllowValidateModelItem
		/// is true. Children already in the list are checked without propagation, and their levels
		/// are merged into the maximum. Only a changed level updates the icons and, if propagate is
		/// set, the parent. If either step throws, the old level is restored before the exception
		/// continues.
		/// </summary>
		public virtual void CheckConsistency(bool propagate)
		{
			ValidateErrorType oldValidateErrorType = ValidateErrorType;
			bool isByReference = false;
			if ((Parent != null) && (Parent.ModelItem is IModelItemCollection))
			{
				isByReference = (Parent.ModelItem as IModelItemCollection).IsByReference;
			}
			ValidateError ve = null;
			if (AllowValidateModelItem)
			{
				ve = ModelItem.Validate(isByReference ? ValidateMode.Integrity : ValidateMode.Normal, false);
			}
			ValidateErrorType highestValidateErrorType = ((ve == null) ? ValidateErrorType.None : ve.ValidateErrorType);

            foreach (AbstractController child in children)
			{
				child.CheckConsistency(false);
				highestValidateErrorType = ValidateError.MaxValidateErrorType(highestValidateErrorType, child.ValidateErrorType);
			}
			if (ValidateErrorType != highestValidateErrorType)
			{
				bool bSuccess = false;
				try
				{
					ValidateErrorType = highestValidateErrorType;
					UpdateErrorIconViews();
					if (propagate && (Parent != null) && (Parent.ValidateErrorType != highestValidateErrorType))
					{
						Parent.UpdateValidationState(validateErrorType);
					}
					bSuccess = true;
				}
				finally
				{
					if (!bSuccess)
					{
						ValidateErrorType = oldValidateErrorType;
					}
				}
			}

			// Set even when nothing changed. Children that are created later check themselves on
			// assignment because of this flag.
			hasConsistencyChecked = true;
		}

		/// <summary>
		/// Clears the flag through the whole subtree. A controller whose parent's item is a
		/// by-reference collection keeps its flag.
		/// </summary>
		public virtual void ClearConsistencyChecked()
		{
			bool isByReference = false;
			if ((Parent != null) && (Parent.ModelItem is IModelItemCollection))
			{
				isByReference = (Parent.ModelItem as IModelItemCollection).IsByReference;
			}

            foreach (AbstractController child in children)
			{
				child.ClearConsistencyChecked();
			}

		    if (!isByReference)
			{
				hasConsistencyChecked = false;
			}
		}

		/// <summary>
		/// Revalidates the item and its sub-items, excluding by-reference entries, in Integrity
		/// mode. It then collects repair commands from the children, last to first, so they are
		/// appended in reverse order. Reading Children forces expansion. The result is never null
		/// but can be empty.
		/// </summary>
		public virtual CommandCollection CreateRepairCommands(RepairOption options)
		{
			ModelItem.Validate(ValidateMode.Integrity, false);

			IEnumerable subItems = ModelItem.GetSubItems(EnumerationMode.ExcludeByReference | EnumerationMode.IncludeAll);
			foreach (IModelItem subItem in subItems)
			{
				subItem.Validate(ValidateMode.Integrity, false);
			}

			CommandCollection repairCommands = new CommandCollection();

			for (int chIndex = Children.Count - 1; chIndex >= 0; chIndex--)
			{
				IController chCtrl = Children[chIndex];
				CommandCollection childRepairCommands = chCtrl.CreateRepairCommands(options);
				if (childRepairCommands != null)
				{
					repairCommands.Add(childRepairCommands);
				}
			}
			return repairCommands;
		}

		/// <summary>
		/// Preference order: type name under a static parent, then the item's RuntimeId, then the
		/// descriptor's DisplayName, then the type name. A child of a dynamic parent whose item has
		/// RuntimeId "x" gets "x".
		/// </summary>
		public virtual string UniqueId
		{
			get
			{
				if (Parent != null && Parent.ChildrenType == ControllerChildrenType.Static)
				{
					return GetType().Name;
				}
				
				if (ModelItem != null && ModelItem.RuntimeId != null && ModelItem.RuntimeId != "")
				{
					return ModelItem.RuntimeId;
				}
				
				if (Descriptor != null && Descriptor.DisplayName != null && Descriptor.DisplayName != "")
				{
					return Descriptor.DisplayName;
				}

				return GetType().Name;
			}
		}

		/// <summary>
		/// Any state other than the two saved states counts as modified, including states a
		/// subclass does not expect.
		/// </summary>
		protected virtual bool IsControllerRelevantModified(IModelItem modelItem)
		{
			return (modelItem.State != ModelItemState.SavedAndLoaded)
			       && (modelItem.State != ModelItemState.SavedAndNotLoaded);
		}

		/// <summary>
		/// A request of true always sticks. A request of false is overridden when its own item is
		/// modified or, with checkModifiedOfChildControllers set and children expanded, when any
		/// child is modified. The parent then receives this controller's IsModified and applies the
		/// same rules. Whether a modified sibling keeps the parent marked depends on the parent's
		/// own settings.
		/// </summary>
		public virtual void SetModifiedAndPropagateToParent(bool isModified)
		{
			if (!isModified)
			{
				if ((ModelItem != null) && IsControllerRelevantModified(ModelItem))
				{
					isModified = true;
				}
				else if (checkModifiedOfChildControllers && ChildrenExpanded)
				{
					foreach (IController child in Children)
					{
						if (child.IsModified)
						{
							isModified = true;
							break;
						}
					}
				}
			}

			// The parameter shadows the field, so this line stores the possibly overridden value.
			this.isModified = isModified;

			foreach (IView view in this.Views)
			{
				if (view is CafeListViewItem)
				{
					CafeListViewItem cafeListViewItem = view as CafeListViewItem;
					cafeListViewItem.UpdateOverlayIcon();
				}
				else if (view is CafeTreeNode)
				{
					CafeTreeNode cafeTreeNode = view as CafeTreeNode;
					cafeTreeNode.UpdateOverlayIcon();
				}
			}

			if ((Parent != null) && propagateSetModifiedState)
			{
				Parent.SetModifiedAndPropagateToParent(IsModified);
			}
		}

		/// <summary>
		/// Works top-down. It clears the flag, recurses only into expanded children, resets the
		/// state of the item and the working copy, and refreshes the icons. It does not notify the
		/// parent.
		/// </summary>
		public virtual void ResetModifiedAndPropagateToChildren()
		{
			isModified = false;
			if (ChildrenExpanded)
			{
				foreach (IController child in Children)
				{
					child.ResetModifiedAndPropagateToChildren();
				}
			}
			if (ModelItem != null)
			{
				ModelItem.ResetState(false);
			}
			if (modelItemWorkingCopy != null)
			{
				modelItemWorkingCopy.ResetState(false);
			}
			foreach (IView view in this.Views)
			{
				if (view is CafeListViewItem)
				{
					CafeListViewItem cafeListViewItem = view as CafeListViewItem;
					cafeListViewItem.UpdateOverlayIcon();
				}
				else if (view is CafeTreeNode)
				{
					CafeTreeNode cafeTreeNode = view as CafeTreeNode;
					cafeTreeNode.UpdateOverlayIcon();
				}
			}
		}

		/// <summary>
		/// When the descriptor names a property, the child is bound to that property of the
		/// collection entry, which may be null after the cast. A controller that rejects the item
		/// through SupportsModelItem is cleaned up, and null is returned so the caller tries the
		/// next descriptor.
		/// </summary>
		private IController AddDynamicChildController(ControllerDescriptor descriptor, IModelItem modelItem)
		{
			IModelItem modelItemToUse = modelItem;

			if (descriptor.PropertyName != null && descriptor.PropertyName != "")
			{
				EvalModelItem evalModelItem = new EvalModelItem(modelItem);
				modelItemToUse = evalModelItem.EvalPropertyAsObject(descriptor.PropertyName) as IModelItem;
			}
			else
			{
				modelItemToUse = modelItem;
			}

			IController controller = CreateControllerInstance(modelItemToUse, descriptor);
			if (controller != null)
			{
				if (controller.SupportsModelItem(modelItemToUse))
				{
					children.Add(controller);
					// The new child's options are registered with the global option manager.
					IXCafe.OptionManager.AddOptions(controller.GetOptions());
				}
				else
				{
					controller.CleanUp();
					controller = null;
				}
			}
			else
			{
				CafeLog.WriteMessage(LogType.UserError, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"));
			}
			return controller;
		}

		/// <summary>
		/// A non-null modelItem, passed only by HandleModelItemSet, restricts the match. The
		/// resolved item must be that item or have it among its ancestors below this controller's
		/// item. A null resolved item yields no child, except under an app controller. Any
		/// exception is wrapped, reported and logged, and the method returns null.
		/// </summary>
		private IController AddStaticChildController(ControllerDescriptor descriptor, IModelItem modelItem)
		{
			try
			{
				IModelItem modelItemToUse = this.modelItem;

				if (descriptor.PropertyName != null && descriptor.PropertyName != "")
				{
					EvalModelItem evalModelItem = new EvalModelItem(ModelItem);
					modelItemToUse = evalModelItem.EvalPropertyAsObject(descriptor.PropertyName) as IModelItem;
				}
				else
				{
					modelItemToUse = ModelItem;
				}
				if ((modelItemToUse == null) && !(this is IAppController))
				{
					return null;
				}

				if (modelItem != null)
				{
					if (!IsMatchingModelItem(modelItemToUse, modelItem))
					{
						return null;
					}
				}

				IController controller = CreateControllerInstance(modelItemToUse, descriptor);
				if (controller != null)
				{
					// Keeps children in descriptor order by inserting before the first child whose
					// descriptor has a higher index. With descriptors [A,B,C] and children [A,C],
					// adding B stops at C (index 2 > 1) and gives [A,B,C]. A child whose
					// descriptor is not in the list has index -1, never breaks the loop, and so
					// pushes new children toward the end.
					int index = 0;
					for (; index < children.Count; index++)
					{
						ControllerDescriptorCollection descriptors = this.Descriptor.Children;
						ControllerDescriptor childDescriptor = children[index].Descriptor;
						if ((descriptors.IndexOf(childDescriptor)) > (descriptors.IndexOf(controller.Descriptor)))
						{
							break;
						}
					}
					children.Insert(index, controller);
					IXCafe.OptionManager.AddOptions(controller.GetOptions());
				}
				else
				{
					CafeLog.WriteMessage(LogType.UserError, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"));
				}
				return controller;
			}
			catch (System.Exception exception)
			{
				string errorMessage = IXCafe.FormatString("AbstractController.CannotInstantiateClass", descriptor.AssemblyName, descriptor.ClassName);
				CafeException cafeException = exception as CafeException ?? new CafeException(errorMessage, exception);
				ProcessAppEvent(new MessageEvent(this, errorMessage, cafeException, MessageEventType.SystemErrorDetails));
				CafeLog.WriteMessage(LogType.Error, errorMessage);
				return null;
			}
		}

		protected virtual bool OnBeforeAddStaticChildController(ControllerDescriptor descriptor, IModelItem modelItem)
		{
			return true;
		}

		/// <summary>
		/// Creates the class named by the descriptor from its assembly, passing the constructor
		/// arguments listed above. For each XML attribute, it then sets a public, non-indexed
		/// string property of the same name to the attribute's value. Attributes with no such
		/// property are ignored.
		/// </summary>
		private IController CreateControllerInstance(IModelItem modelItem, ControllerDescriptor descriptor)
		{
			object[] args = new object[] { model, modelItem, appState, descriptor, this };
			IController controller = Activator.CreateInstance(
				descriptor.AssemblyName,
				descriptor.ClassName,
				false,
				BindingFlags.Default,
				null,
				args,
				null,
				null,
				null
				).Unwrap() as IController;

			if (descriptor.XmlAttributes != null)
			{
				for (int i = 0; i < descriptor.XmlAttributes.Length; i++)
				{
					System.Xml.XmlAttribute attribute = descriptor.XmlAttributes[i];
					BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetField | BindingFlags.SetProperty;
					System.Reflection.PropertyInfo propertyInfo = controller.GetType().GetProperty(attribute.Name, bindingFlags, null, typeof(string), new Type[] { }, null);
					if (propertyInfo != null)
					{
						controller.GetType().InvokeMember(propertyInfo.Name, BindingFlags.SetProperty, null, controller, new object[] { attribute.Value } );
					}
				}
			}

			return controller;
		}
		
		/// <summary>
		/// Walks up from modelItemToUse through ParentItem, stopping at this controller's ModelItem
		/// or at null, and reports whether modelItem appears on the way. For a chain X, Y,
		/// ModelItem with modelItem Y, X fails and Y matches. The stop item itself is tested by the
		/// check after the loop. modelItemToUse must not be null, because the loop reads its
		/// ParentItem.
		/// </summary>
		private bool IsMatchingModelItem(IModelItem modelItemToUse, IModelItem modelItem)
		{
			IModelItem iModelItem = modelItemToUse;

			do
			{
				if (iModelItem == modelItem)
				{
					return true;
				}
				iModelItem = iModelItem.ParentItem;
			}
			while ((iModelItem != ModelItem) && (iModelItem != null));

			//Check if the source model item (modelItem) has been found among the model items of the new controller (modelItemToUse)
			//that constitute the match for the lookup
			if (iModelItem == modelItem)
				return true;

			return false;
		}
		
		/// <summary>
		/// Handler a subclass can attach to a collection's change event. If the children are not
		/// expanded yet, reading Children builds them, changed item included, and every child is
		/// inserted into the view containers. For Modified, the argument must be the collection
		/// itself, because HandleCollectionModelItemModified enumerates it. For Added, the
		/// visibility test and the event run again in HandleCollectionModelItemCreated.
		/// </summary>
		protected void ModelItemCollection_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			if (modelItem.ModelItemVisibility == ModelItemVisibility.Visible)
			{
				BeforeChildControllerAddEventArgs e = FireBeforeChildControllerAdd(modelItem);
				if ((e == null) || (e.Cancel == false))
				{
					if (!ChildrenExpanded)
					{
						foreach (IController child in Children)
						{
							AddViewContainerItems(this, child);
						}
					}
					else
					{
						switch (changeMode)
						{
						case ChangeMode.Added:
							HandleCollectionModelItemCreated(modelItem);
							break;

						case ChangeMode.Removed:
							HandleCollectionModelItemRemoved(modelItem);
							break;

						case ChangeMode.Modified:
							HandleCollectionModelItemModified(modelItem);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Skips items that already have a controller with the same RuntimeId. It tries the child
		/// descriptors in order without consulting GetMatchingControllerDescriptor, and inserts the
		/// first successful child into the views. Exceptions are logged, not thrown.
		/// </summary>
		private void HandleCollectionModelItemCreated(IModelItem modelItem)
		{
			if (modelItem.ModelItemVisibility == ModelItemVisibility.Visible)
			{
				BeforeChildControllerAddEventArgs e = FireBeforeChildControllerAdd(modelItem);
				if ((e == null) || (e.Cancel == false))
				{
					try
					{
						if (ChildrenExpanded && Children.FindModelItemRuntimeId(modelItem.RuntimeId) != null)
						{
							CafeLog.WriteMessage(LogType.Warning, IXCafe.GetString("AbstractController.ModelItemControllerExists"));
							return;
						}

						IController newController = null;
						bool isMatching = false;

						foreach (ControllerDescriptor childDescriptor in descriptor.Children)
						{
							newController = AddDynamicChildController(childDescriptor, modelItem);
							if (newController != null)
							{
								isMatching = true;
								AddViewContainerItems(this, newController);
								break;
							}
						}
						if (!isMatching)
						{
							CafeLog.WriteMessage(LogType.UserError, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"));
						}

					}
					catch (System.Exception exception)
					{
					    CafeLog.WriteMessage(LogType.UserError, exception, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"), false);
					}
				}
			}
		}

		/// <summary>
		/// Inserts the child into every view container of the parent. The index is InsertIndex for
		/// Index ordering. Otherwise it is the item's position in the collection, when the
		/// collection's Type equals the item's runtime type. In all other cases it is -1. The
		/// collection lookup always uses this controller's item, also in the recursive calls for
		/// other parents.
		/// </summary>
		private void AddViewContainerItems(IController parentController, IController childController)
		{
			foreach (IView view in parentController.Views)
            {
                if (view is IViewContainer)
                {
                    IViewContainer viewContainer = view as IViewContainer;
                    int insertIndex = -1;
                    IModelItemCollectionInternal mic = ModelItem as IModelItemCollectionInternal;
                    if (childController.InsertOrder == InsertOrder.Index)
                    {
                        insertIndex = childController.InsertIndex;
                    }
                    else if ((mic != null) && (mic.Type == childController.ModelItem.GetType()))
                    {
                        insertIndex = mic.IndexOf(childController.ModelItem);
                    }
                    viewContainer.Insert(childController, childController.InsertOrder, insertIndex);
                }
            }

            ControllerDescriptor parentCtrlDescriptor = parentController.Descriptor;
            ControllerDescriptor childCtrlDescriptor = childController.Descriptor;

            // A static child's Internal-view grandchildren go into the child's own containers.
            // Internal-display grandchildren pass on their Internal-view children. Reading
            // Children here forces the child to expand.
            if (childController.ChildrenType == ControllerChildrenType.Static)
            {
                foreach (IController childchildController in childController.Children)
                {
                    if (childchildController.Descriptor.ViewType == ControllerViewType.Internal)
                    {
                        AddViewContainerItems(childController, childchildController);
                    }
                    else if (childchildController.Descriptor.DisplayType == ControllerDisplayType.Internal)
                    {
                        foreach (IController childchildchildController in childchildController.Children)
                        {
                            if (childchildchildController.Descriptor.ViewType == ControllerViewType.Internal)
                            {
                                AddViewContainerItems(childController, childchildchildController);
                            }
                        }
                    }
                }
            }

			// A child with Internal display lifts its Internal-view children into the parent's
			// containers.
			if (childCtrlDescriptor.DisplayType == ControllerDisplayType.Internal)
			{
				foreach (IController childchildController in childController.Children)
				{
					if (childchildController.Descriptor.ViewType == ControllerViewType.Internal)
					{
						AddViewContainerItems(parentController, childchildController);
					}
				}
			}

			// When the parent's view type is Embedded, the child is also inserted into the
			// grandparent's containers.
			if (parentCtrlDescriptor.ViewType == ControllerViewType.Embedded)
            {
                AddViewContainerItems(parentController.Parent, childController);
            }
		}

		/// <summary>
		/// Looks up the child by RuntimeId. A child with an error is cleared first, and this
		/// controller's level is recomputed, which also climbs to the ancestors. Views are removed
		/// before CleanUp detaches the child.
		/// </summary>
		private void HandleCollectionModelItemRemoved(IModelItem modelItem)
		{
			IController controller = Children.FindModelItemRuntimeId(modelItem.RuntimeId);
			if (controller == null)
			{
				CafeLog.WriteMessage(LogType.Warning, IXCafe.GetString("AbstractController.ModelItemControllerDoesNotExist"));
				return;
			}

			RemoveViewContainerItems(this, controller);

			if (controller.ValidateErrorType != ValidateErrorType.None)
			{
				controller.ValidateErrorType = ValidateErrorType.None;
				UpdateValidationState(ValidateErrorType.None);
			}

			Children.Remove(controller);
			controller.CleanUp();
		}

		private void RemoveViewContainerItems(IController parentController, IController childController)
		{
			// Iterates over a copy, so the loop is unaffected if a container's Remove changes the
			// parent's view list.
			ViewCollection viewCollection = new ViewCollection(parentController.Views);
			foreach (IView view in viewCollection)
			{
				if (view is IViewContainer)
				{
					IViewContainer viewContainer = view as IViewContainer;
					viewContainer.Remove(childController);
				}
			}

			ControllerDescriptor parentCtrlDescriptor = parentController.Descriptor;
			ControllerDescriptor childCtrlDescriptor = childController.Descriptor;

			if (childController.ChildrenType == ControllerChildrenType.Static)
			{
				// Unlike the add path, removal descends only into children that are already
				// expanded, so it never builds new children.
				if (childController.ChildrenExpanded)
				{
					foreach (IController childchildController in childController.Children)
					{
						RemoveViewContainerItems(childController, childchildController);
					}
				}
			}

			if (childCtrlDescriptor.DisplayType == ControllerDisplayType.Internal)
			{
				if (!(childController is AbstractController) || (childController as AbstractController).ChildrenExpanded)
				{
					foreach (IController childchildController in childController.Children)
					{
						RemoveViewContainerItems(parentController, childchildController);
					}
				}
			}

			if (parentCtrlDescriptor.ViewType == ControllerViewType.Embedded)
			{
				RemoveViewContainerItems(parentController.Parent, childController);
			}
		}

		/// <summary>
		/// Reconciles children with the collection by RuntimeId. With children {a,b} and visible
		/// entries {b,c}, b is kept, a is removed and c is created. Children with an empty
		/// RuntimeId are not keyed. Duplicate ids make Hashtable.Add throw.
		/// </summary>
		private void HandleCollectionModelItemModified(IModelItem modelItem)
		{
			Hashtable addedModelItems = new Hashtable();
			Hashtable modelItems = new Hashtable();
			Hashtable matchingModelItems = new Hashtable();

			foreach (IController  child in children)
			{
				IModelItem valueModelItem = child.ModelItem;
				string runtimeId = valueModelItem.RuntimeId;
				if (runtimeId != string.Empty)
				{
					modelItems.Add(runtimeId, valueModelItem);
				}
			}
			foreach (IModelItem miChild in modelItem as IModelItemCollection)
			{
				if (miChild.ModelItemVisibility == ModelItemVisibility.Visible)
				{
					string runtimeId = miChild.RuntimeId;
					if (modelItems.Contains(runtimeId))
					{
						matchingModelItems.Add(runtimeId, miChild);
						modelItems.Remove(runtimeId);
					}
					else
					{
						addedModelItems.Add(runtimeId, miChild);
					}
				}
			}
			foreach (IModelItem miChild in modelItems.Values)
			{
				// The stored child item is passed, and HandleCollectionModelItemRemoved finds its
				// controller by the same RuntimeId.
				HandleCollectionModelItemRemoved(miChild);
			}
			foreach (IModelItem miChild in addedModelItems.Values)
			{
				HandleCollectionModelItemCreated(miChild);
			}

			// Marks the list as built, so a later Children read does not rebuild it, then fully
			// refreshes this controller's view containers.
			childrenExpanded = true;
			UpdateViewContainerItems(this);
		}

		private void UpdateViewContainerItems(IController parentController)
		{
			foreach (IView view in parentController.Views)
			{
				if (view is IViewContainer)
				{
					IViewContainer viewContainer = view as IViewContainer;
					viewContainer.UpdateView(ViewUpdateMode.Full);
				}
			}
		}

		/// <summary>
		/// For a non-collection item, Added and Removed create or drop the static child that covers
		/// the changed item. An existing working copy then mirrors the change. Modified and
		/// Reloaded copy the item and raise the copy's events only when UpdateFrom reports a
		/// change. A collection copy adds the item, by reference or as a clone, unless its
		/// RuntimeId is already present, and removes it only if present.
		/// </summary>
		private void ModelItem_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			if (!(this.modelItem is IModelItemCollection))
			{
				switch (changeMode)
				{
				case ChangeMode.Added:
					HandleModelItemSet(modelItem);
					break;

				case ChangeMode.Removed:
					HandleModelItemReset(modelItem);
					break;
				}
			}

			if (modelItemWorkingCopy != null)
			{
				switch (changeMode)
				{
				case ChangeMode.Modified:
					if (ModelItemWorkingCopy.UpdateFrom(this.modelItem))
					{
						ModelItemWorkingCopy.OnChanged();
					}
					break;

				case ChangeMode.Reloaded:
					if (ModelItemWorkingCopy.UpdateFrom(this.modelItem))
					{
						ModelItemWorkingCopy.OnReloaded();
					}
					break;

				case ChangeMode.Added:
					if (ModelItemWorkingCopy is IModelItemCollection)
					{
						IModelItemCollection miColl = ModelItemWorkingCopy as IModelItemCollection;
						if (miColl.GetItemByRuntimeId(modelItem.RuntimeId) == null)
						{
							miColl.Add(miColl.IsByReference ? modelItem : modelItem.Clone());
						}
					}
					else if (ModelItemWorkingCopy.UpdateFrom(this.modelItem))
					{
						ModelItemWorkingCopy.OnChanged();
					}
					break;

				case ChangeMode.Removed:
					if (ModelItemWorkingCopy is IModelItemCollection)
					{
						IModelItemCollection miColl = ModelItemWorkingCopy as IModelItemCollection;
						if (miColl.GetItemByRuntimeId(modelItem.RuntimeId) != null)
						{
							miColl.Remove(modelItem);
						}
					}
					else if (ModelItemWorkingCopy.UpdateFrom(this.modelItem))
					{
						ModelItemWorkingCopy.OnChanged();
					}
					break;
				}
			}

			OnModelItemChanged(modelItem, changeMode);
		}

		/// <summary>
		/// Hook that runs after the working copy has been updated.
		/// </summary>
		protected virtual void OnModelItemChanged(IModelItem modelItem, ChangeMode changeMode)
		{
		}

		/// <summary>
		/// Any state change of the item recomputes the modified state through OnModifiedChanged.
		/// </summary>
		private void ModelItem_StateChanged(IModelItem modelItem, ModelItemState oldState, ModelItemState NewState)
		{
			OnModifiedChanged(modelItem);
		}

		/// <summary>
		/// Events from a copy that has since been replaced are ignored.
		/// </summary>
		private void ModelItemWorkingCopy_Changed(IModelItem modelItem, ChangeMode changeMode)
		{
			if (modelItem == ModelItemWorkingCopy)
			{
				OnModelItemWorkingCopyChanged(modelItem, changeMode);
			}
		}

		/// <summary>
		/// A modified working copy that differs from the item issues a Modify command. Setting
		/// AllowModelUpdates to false lets code edit the copy without producing commands.
		/// </summary>
		protected virtual void OnModelItemWorkingCopyChanged(IModelItem modelItem, ChangeMode changeMode)
		{
			if (changeMode == ChangeMode.Modified)
			{
				if (this.AllowModelUpdates && !modelItem.CompareWith(this.ModelItem, CopyMode.Update))
				{
					Modify();
				}
			}
		}

		/// <summary>
		/// Returns early if an existing child already covers the item. Otherwise it tries each
		/// descriptor whose class name is not yet used by a child (compared with the type's
		/// FullName), and inserts the first successful static child into the views.
		/// </summary>
		private void HandleModelItemSet(IModelItem modelItem)
		{
			foreach (IController child in Children)
			{
				if (IsMatchingModelItem(child.ModelItem, modelItem))
				{
					CafeLog.WriteMessage(LogType.Warning, IXCafe.GetString("AbstractController.ModelItemControllerExists"));
					return;
				}
			}

			IController controller = null;

		    if (descriptor != null)
		    {
                foreach (ControllerDescriptor childDescriptor in descriptor.Children)
                {
                    bool isAlreadyAdded = false;
                    foreach (IController addedChild in Children)
                    {
                        if (addedChild.GetType().FullName == childDescriptor.ClassName)
                        {
                            isAlreadyAdded = true;
                            break;
                        }
                    }
                    if (!isAlreadyAdded)
                    {
                        controller = AddStaticChildController(childDescriptor, modelItem);
                        if (controller != null)
                        {
                            AddViewContainerItems(this, controller);
                            break;
                        }
                    }
                }
            }		    
		}

		/// <summary>
		/// Removes the first child whose item chain contains the removed item, taking its views out
		/// before cleanup.
		/// </summary>
		private void HandleModelItemReset(IModelItem modelItem)
		{
			IController controller = null;

            foreach (IController child in Children)
            {
                if (IsMatchingModelItem(child.ModelItem, modelItem))
                {
                    controller = child;
                    break;
                }
            }

			if (controller == null)
			{
				CafeLog.WriteMessage(LogType.Warning, IXCafe.GetString("AbstractController.ModelItemControllerDoesNotExist"));
				return;
			}

			RemoveViewContainerItems(this, controller);

			Children.Remove(controller);
			controller.CleanUp();
		}

		/// <summary>
		/// The command carries Parent, not this controller. Reading ModelItemWorkingCopy creates a
		/// copy if none exists yet. The command travels upward as a CommandEvent.
		/// </summary>
		protected virtual void Modify()
		{
			ICommand command = new ModifyModelItemCommand(
				ModifyCommandText,
				Parent,
				ModelItem,
				ModelItemWorkingCopy);

			if (modifyCommandUpdateHint != CommandUpdateHint.None)
			{
				command.UpdateHint = modifyCommandUpdateHint;
			}

			ProcessAppEvent(new CommandEvent(this, command));
		}

		protected virtual void Delete()
		{
		}

		public virtual void Copy(List<string> internalIds)
		{
		}

		protected virtual void OnOptionChanged(IOption option)
		{
		}

		public virtual bool AllowModelUpdates
		{
			get { return allowModelUpdates; }
			set { allowModelUpdates = value; }
		}

		/// <summary>
		/// A collection bound through PropertyName takes its copy from that property of the
		/// parent's working copy, creating the parent's copy if needed, so the copy belongs to the
		/// parent's copy tree. Descriptor is only read in that collection case. Any other item is
		/// cloned.
		/// </summary>
		public virtual IModelItem CreateModelItemWorkingCopy()
		{
			if ((ModelItem is IModelItemCollection)
				&& (Descriptor.PropertyName != null) && (Descriptor.PropertyName != ""))
			{
				EvalModelItem evalModelItem = new EvalModelItem(Parent.ModelItemWorkingCopy);
				IModelItem workingCopy = evalModelItem.EvalPropertyAsObject(descriptor.PropertyName) as IModelItem;
				workingCopy.CloneType = CopyMode.Clone;
				return workingCopy;
			}
			return modelItem.Clone();
		}

		/// <summary>
		/// The default logs and returns false, which ends the scan in Children at the first
		/// unmatched entry.
		/// </summary>
		protected virtual bool HandleNoMatchingChildControllerFound(IModelItem modelItem)
		{
			CafeLog.WriteMessage(LogType.UserError, IXCafe.GetString("AbstractController.NoMatchingControllerDescriptor"));
			return false;
		}

		/// <summary>
		/// Forwards only a real change of value. A null old value always counts as a change.
		/// </summary>
		private void AppState_OptionChange(object sender, AfterOptionChangeEventArgs e)
		{
			if ((e.OldValue == null) || !e.OldValue.Equals(e.Option.Value))
			{
				OnOptionChanged(e.Option);
			}
		}

		/// <summary>
		/// Exposes the CafeException stored by child expansion or a working-copy update.
		/// </summary>
		internal System.Exception Error
		{
			get { return error; }
		}

		/// <summary>
		/// Returns null when no handler is attached, and callers treat null as not cancelled. The
		/// delegate is copied to a local variable so an unsubscription between the check and the
		/// call cannot make it null.
		/// </summary>
		private BeforeChildControllerAddEventArgs FireBeforeChildControllerAdd(IModelItem modelItem)
		{
			BeforeChildControllerAddEventArgs result = null;
			BeforeChildControllerAddEventHandler handler = BeforeChildControllerAdd;
			if (handler != null)
			{
				result = new BeforeChildControllerAddEventArgs(modelItem);
				handler(this, result);
			}
			return result;
		}
	}
}
