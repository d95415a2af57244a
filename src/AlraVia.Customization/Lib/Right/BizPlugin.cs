/*
 * Dynamic right that only carries the identifier given at construction and returns it from
 * getIdentifier.
 */
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Services;
using AlraVia.Customization.Model.UserManagement;

namespace AlraVia.Customization.Lib.Right {
	public class BizPlugin : IDynamicRightInternal {

		string _identifier;

		public BizPlugin(string identifier) {
			_identifier = identifier;
		}

		// IDynamicRightInternal implementation

		public string getIdentifier() {
			return _identifier;
		}

	}

}
