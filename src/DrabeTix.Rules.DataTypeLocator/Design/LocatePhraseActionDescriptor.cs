/*
 * Describes the phrase-locating action for the norm editor: it names the action and points to
 * LocatePhraseActionDesigner as its editing control, with no category or image.
 */
using System;
using DrabeTix.Data.Xml.Norm.Design;
using System.Drawing;

namespace DrabeTix.Rules.DataTypeLocator.Design {

	public class LocatePhraseActionDescriptor : INormActionDescriptor {
		#region INormActionDescriptor Members

		public Type Designer {
			get { return typeof(LocatePhraseActionDesigner); }
		}

		public string Name {
			get { return "Locate Phrases"; }
		}

		public string Category {
			get {
				return null;
			}
		}

		public Image Image {
			get {
				return null;
			}
		}

		#endregion

	}

}
