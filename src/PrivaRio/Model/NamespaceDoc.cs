namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// The model namespace provides the functionality to hold artificial objects (models) in memory.<BR></BR>
	/// Models may be simple values such as integers or strings or complex representations of real
	/// world objects that consists of simple and complex values.<BR></BR>
	/// Models are able to refer to other models without restrictions. They also know whether they
	/// are modified, new or deleted to aid the user to keep track of the changes they made.
	/// </summary>
	internal class NamespaceDoc
	{
	}
}
