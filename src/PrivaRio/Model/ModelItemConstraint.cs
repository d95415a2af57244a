/*
 * Holds the description of one rejected or adjusted collection change: the item, the collection
 * id, a reason, an action and a severity. MessageText groups several constraints that share the
 * same collection, reason and action, and builds one localized text per group from IXCafe resource
 * strings. MessageBox counts the severities to choose an information, yes/no or error message,
 * sends it through the controller and reports whether the caller may continue. InUseMessageBox
 * wraps every item of a collection as an inUse constraint and passes them to MessageBox.
 */
using System;
using System.Collections;
using System.Text;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Describes a constraint violated by a model item in a collection.
	/// </summary>
	public class ModelItemConstraint
	{
		/// <summary>
		/// Response applied to the item; custom has no case in the action text methods, so it
		/// yields empty text unless a subclass overrides them.
		/// </summary>
		public enum Action
		{
			ignoreAdd,
			ignoreRemove,
			implicitAdd,
			custom
		};

		/// <summary>
		/// Cause of the constraint; custom has no case in the reason text methods and likewise
		/// yields empty text unless overridden.
		/// </summary>
		public enum Reason
		{
			duplicate,
			inUse,
			dependant,
			invalidType,
			custom
		};

		/// <summary>
		/// Read by MessageBox: any error stops the operation, warnings make the user choose, and
		/// infos only inform.
		/// </summary>
		public enum Severity
		{
			info,
			warning,
			error
		};

		private IModelItem modelItem;
		private string collectionId;

		private Reason reason;
		private Action action;

		private Severity severity;

		public ModelItemConstraint(IModelItem modelItem, string collectionId, Reason reason, Action action, Severity severity)
		{
			this.modelItem = modelItem;
			this.collectionId = collectionId;
			this.reason = reason;
			this.action = action;
			this.severity = severity;
		}

		/// <summary>
		/// Virtual so a subclass can change how the item is named; the text is used inside
		/// single-item messages and as the bullet line in grouped ones.
		/// </summary>
		public virtual string DisplayedItemId
		{
			get
			{
				return modelItem.DisplayIdentifier;
			}
		}

		public IModelItem ModelItem
		{
			get
			{
				return modelItem;
			}
		}

		public string CollectionId
		{
			get
			{
				return collectionId;
			}
		}

		public Reason GetReason()
		{
			return reason;
		}

		/// <summary>
		/// The string forms of reason and action are part of the grouping key in MessageText, so an
		/// override also changes which constraints are merged into one message.
		/// </summary>
		protected virtual string GetReasonAsString()
		{
			return reason.ToString();
		}

		public Action GetAction()
		{
			return action;
		}

		protected virtual string GetActionAsString()
		{
			return action.ToString();
		}

		public Severity GetSeverity()
		{
			return severity;
		}

        /// <summary>
        /// Used when a group holds just one constraint, so the item id is embedded in the text;
        /// duplicate also names the collection.
        /// </summary>
        protected virtual string GetReasonMessageTextSingle()
        {
            string result = string.Empty;
            Reason r = GetReason();

            switch (r)
            {
                case Reason.duplicate:
                    result = IXCafe.FormatString("ModelItemConstraint.Reason.DuplicateSingle", CollectionId, DisplayedItemId);
                    break;
                case Reason.inUse:
                    result = IXCafe.FormatString("ModelItemConstraint.Reason.InUseSingle", DisplayedItemId);
                    break;
                case Reason.dependant:
                    result = IXCafe.FormatString("ModelItemConstraint.Reason.DependantSingle", DisplayedItemId);
                    break;
                case Reason.invalidType:
                    result = IXCafe.FormatString("ModelItemConstraint.Reason.InvalidTypeSingle", DisplayedItemId);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Used for groups of two or more constraints; MessageText lists the item ids itself, so
        /// only duplicate inserts anything (the collection id).
        /// </summary>
        protected virtual string GetReasonMessageTextMultiple()
        {
            string result = string.Empty;
            Reason r = GetReason();

            switch (r)
            {
                case Reason.duplicate:
                    result = IXCafe.FormatString("ModelItemConstraint.Reason.DuplicateMultiple", CollectionId);
                    break;
                case Reason.inUse:
                    result = IXCafe.GetString("ModelItemConstraint.Reason.InUseMultiple");
                    break;
                case Reason.dependant:
                    result = IXCafe.GetString("ModelItemConstraint.Reason.DependantMultiple");
                    break;
                case Reason.invalidType:
                    result = IXCafe.GetString("ModelItemConstraint.Reason.InvalidTypeMultiple");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Appending to an empty result gives the same text as assigning it; unmatched actions
        /// leave it empty.
        /// </summary>
        protected virtual string GetActionMessageTextSingle()
        {
            string result = string.Empty;
            Action a = GetAction();

            switch (a)
            {
                case Action.ignoreAdd:
                    result += IXCafe.FormatString("ModelItemConstraint.Action.IgnoreAddSingle", CollectionId);
                    break;
                case Action.ignoreRemove:
                    result += IXCafe.FormatString("ModelItemConstraint.Action.IgnoreRemoveSingle", CollectionId);
                    break;
                case Action.implicitAdd:
                    result += IXCafe.FormatString("ModelItemConstraint.Action.ImplicitAddSingle", CollectionId);
                    break;
            }

            return result;
        }

        protected virtual string GetActionMessageTextMultiple()
        {
            string result = string.Empty;
            Action a = GetAction();

            switch (a)
            {
                case Action.ignoreAdd:
                    result = IXCafe.FormatString("ModelItemConstraint.Action.IgnoreAddMultiple", CollectionId);
                    break;
                case Action.ignoreRemove:
                    result = IXCafe.FormatString("ModelItemConstraint.Action.IgnoreRemoveMultiple", CollectionId);
                    break;
                case Action.implicitAdd:
                    result = IXCafe.FormatString("ModelItemConstraint.Action.ImplicitAddMultiple", CollectionId);
                    break;
            }

            return result;
        }

		/// <summary>
		/// Example: constraints (A, duplicate, ignoreAdd) for items x and y plus (B, inUse,
		/// ignoreRemove) for z give two groups; the first prints the multiple reason, lines "- x"
		/// and "- y", then the multiple action, and the second prints the single reason and action
		/// texts.
		/// </summary>
		public static string MessageText(ICollection itemConstraints)
		{
			string result = "";
			// At most one group per constraint, so Count slots suffice;
			// numOfCombinedItemConstraints counts the slots in use.
			ArrayList[] combinedItemConstraints = new ArrayList[itemConstraints.Count];
			int numOfCombinedItemConstraints = 0;
			Hashtable maps = new Hashtable();
			
				foreach (ModelItemConstraint itemConstraint in itemConstraints) 
				{
					// Plain concatenation of collection id, reason and action forms the key for
					// both the lookup and the new entry.
					string key = itemConstraint.CollectionId + itemConstraint.GetReasonAsString() + itemConstraint.GetActionAsString();
					ArrayList itemList = maps[key] as ArrayList;
					if (itemList == null) 
					{
						itemList = new ArrayList();
						// Groups are kept in the array in the order first seen, because
						// enumerating the Hashtable would give no defined order.
						combinedItemConstraints[numOfCombinedItemConstraints++] = itemList;
						itemList.Add(itemConstraint);
						maps.Add(key, itemList);
					}
					else 
					{
						itemList.Add(itemConstraint);
					}
				}
				

			for (int combinedItemConstraintsIndex = 0; combinedItemConstraintsIndex < numOfCombinedItemConstraints; combinedItemConstraintsIndex++) 
			{
				ArrayList itemList = combinedItemConstraints[combinedItemConstraintsIndex];
				ModelItemConstraint itemConstraint = itemList[0] as ModelItemConstraint;
				// Groups are separated by a blank line; nothing is added before the first.
				if (result != "") 
				{
					result += "\n\n";
				}
				
				if (itemList.Count > 1) 
				{
					result += itemConstraint.GetReasonMessageTextMultiple();
					result += "\n";
					foreach (ModelItemConstraint itemConstraint2 in itemList) 
					{
						result += "- " + itemConstraint2.DisplayedItemId + "\n";
					}
					result += itemConstraint.GetActionMessageTextMultiple();
				} 
				else 
				{
					result += itemConstraint.GetReasonMessageTextSingle();
					result += "\n";
					result += itemConstraint.GetActionMessageTextSingle();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true to continue and false to cancel; the text is built for every constraint
		/// before the severities are counted.
		/// </summary>
		public static bool MessageBox(IController controller, ICollection itemConstraints)
		{
			//return true to ignore and continue, return false to cancel
			
            // default to the most severe option, so if there are no known levels then treat the 
            // problem as an error.
			string contentText = MessageText(itemConstraints);
			int numOfInfos = 0;
			int numOfWarnings = 0;
			int numOfErrors = 0;
			foreach (ModelItemConstraint itemConstraint in itemConstraints)
			{
				switch (itemConstraint.GetSeverity())
				{
					case Severity.info:
						numOfInfos++;
						break;
					case Severity.warning:
						numOfWarnings++;
						break;
					case Severity.error:
						numOfErrors++;
						break;
				}
			}

			// Starts at the most severe type and is lowered only when no error was counted; with
			// no constraints at all the type becomes Information.
			MessageEventType messageEventType = MessageEventType.UserError;
            //if there are any warnings, ask user to continue
            //if there are only infos, ask user nothing
			if (numOfErrors == 0)
			{
				if (numOfWarnings == 0)
				{
					messageEventType = MessageEventType.Information;
				}
				else
				{
					contentText += "\n\n" + IXCafe.GetString("ModelItemConstraint.ContinueYesNo");
					messageEventType = MessageEventType.YesNo;
				}
			}

			MessageEvent messageEvent = new MessageEvent(controller, contentText, messageEventType);
			controller.ProcessAppEvent(messageEvent);
			// Information always continues, YesNo cancels only on a No answer, and UserError
			// always cancels.
			bool result = true;
			if (MessageEventType.YesNo == messageEventType && messageEvent.Result == System.Windows.Forms.DialogResult.No)
			{
				result = false;
			}
			else if (MessageEventType.UserError == messageEventType)
			{
				//Currently IXIntegration is ignoring all user error messages
				//Here we make such behaviour as expected
				result = false;
			}
			return result;
		}

		/// <summary>
		/// With an empty collection no message is shown and false is returned.
		/// </summary>
		public static bool InUseMessageBox(IController controller, IModelItemCollection items, string collectionId, Action action, Severity severity)
		{
			//return true to ignore and continue, return false to cancel
			
			ArrayList itemConstraints = new ArrayList();
			foreach (IModelItem modelItem in items)
			{
				ModelItemConstraint itemConstraint = new ModelItemConstraint(modelItem, collectionId, ModelItemConstraint.Reason.inUse, action, severity);
				itemConstraints.Add(itemConstraint);
			}
			bool result = false;
			if (itemConstraints.Count > 0)
			{
				result = MessageBox(controller, itemConstraints);
			}
			
			return result;
		}
	}
}
