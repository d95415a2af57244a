/*
 * An internal class with only an empty constructor and no members.
 */
using System.Xml.Serialization;

namespace AlraVia.Cafe.Config
{
	internal class Namespace
{
		public Namespace()
		{
		}
	}
}
