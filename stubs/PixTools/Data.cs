// Stand-in for the PixTools.Data namespace of the PixTools imaging toolkit. The scanner host
// imports it for the tag data it exchanges; this type names a tag's value, as TagType lists them.
namespace PixTools.Data
{
	public class PixTag
	{
		public int Id { get; set; }

		public object Value { get; set; }
	}
}
