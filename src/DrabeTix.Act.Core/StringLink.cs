/*
 * Pairs a string-buffer key with an id locating a feature's document ids; Features decodes both.
 */
using System;

namespace DrabeTix.Act.Core
{
	[Serializable]
	internal struct StringLink
	{
		private int key;
		private int id;

		internal StringLink(int linkString, int linkId)
		{
			key = linkString;
			id = linkId;
		}

		internal int Key
		{
			get { return key; }
		}

		internal int Id
		{
			get { return id; }
			set { id = value; }
		}
	}
}
