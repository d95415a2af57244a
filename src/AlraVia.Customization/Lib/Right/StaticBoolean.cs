/*
 * Dynamic right holding a fixed boolean. Parse reads it with Boolean.Parse, which throws
 * FormatException for text other than true or false in any letter case.
 */
using System;

using AlraVia.Cafe.Model;
using AlraVia.Customization.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project;
using AlraVia.Customization.Services;
using AlraVia.Customization.Model.UserManagement;

namespace AlraVia.Customization.Lib.Right {
	public class StaticBoolean : IDynamicRightInternal {

		bool _bln;

		public StaticBoolean(bool boolValue) {
			_bln = boolValue;
		}

		public static StaticBoolean Parse(string stringValue) {
			return new StaticBoolean(Boolean.Parse(stringValue));
		}

		public bool Value {
			get { return _bln; }
		}

	}

}
