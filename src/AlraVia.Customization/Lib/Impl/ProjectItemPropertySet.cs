/*
 * Gives a project item a property set that is empty by default: PropertyKeys returns a new empty
 * list on every read, setProperty ignores its arguments, and getProperty returns null for any
 * name. These three members are virtual, so a subclass can supply real storage. The wrapped item
 * is passed in at construction and can be replaced through ProjectItem.
 */
using System;
using System.Collections.Generic;

using IXOSQueryEvaluator = AlraVia.InformationExchange.Modelling.QueryEval;

using AlraVia.Cafe.Foundation;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Lib.Impl {
	public class ProjectItemPropertySet: IPropertySetInternal {
		private IProjectItemInternal _ProjectItem;

		public ProjectItemPropertySet(IProjectItemInternal projectItem) {
			_ProjectItem = projectItem;
		}

		public IProjectItemInternal ProjectItem {
			get {
				return _ProjectItem;
			}
			set {
				_ProjectItem = value;
			}
		}

		#region IPropertySetInternal Member

		public virtual ICollection<string> PropertyKeys {
			get {
				return new List<string>();
			}
		}

		public virtual void setProperty(string name, object val) {
		}

		public virtual object getProperty(string name) {
			return null;
		}

		#endregion

		#region IPropertySet Member

		public string Identifier {
			get {
				throw new Exception("The method or operation is not implemented.");
			}
			set {
				throw new Exception("The method or operation is not implemented.");
			}
		}

		#endregion
	}
}
