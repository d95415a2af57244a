namespace AlraVia.Cafe.Controllers
{
	using System.Runtime.CompilerServices;

	/// <summary>
	/// The Cafe.Controllers namespace contains the classes that make up the scaffolding of the
	/// Cafe architecture. Using the capabilities of the underlying .NET framework, Cafe.Controllers
	/// automatically loads and constructs all of the required components for an MVC enabled Cafe 
	/// application by interpreting the Cafe.xml file.
	/// </summary>
	/// <seealso cref="Cafe.Actions">Cafe.Actions Namespace</seealso>
	/// <seealso cref="Cafe.Config">Cafe.Config Namespace</seealso>
	/// <seealso cref="Cafe.Configurator">Cafe.Configurator Namespace</seealso>
	/// <seealso cref="Cafe.Configurator.Services">Cafe.Configurator.Services Namespace</seealso>
	/// <seealso cref="Cafe.Events">Cafe.Events Namespace</seealso>
	/// <seealso cref="Cafe.ExtendedClient">Cafe.ExtendedClient Namespace</seealso>
	/// <seealso cref="Cafe.Help">Cafe.Help Namespace</seealso>
	/// <seealso cref="Cafe.Options">Cafe.Options Namespace</seealso>
	/// <seealso cref="Cafe.Tools">Cafe.Tools Namespace</seealso>
	[CompilerGenerated]
	class NamespaceDoc
	{
	}
}
