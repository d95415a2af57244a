/*
 * Declares an empty ObjectImpl subclass implementing IScriptEngine, with all behaviour inherited
 * and FullTrust asserted.
 */
using System.Security;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[System.Security.Permissions.PermissionSetAttribute(SecurityAction.Assert, Name="FullTrust")]
	internal class ScriptEngineImpl : DrabeTix.IdsKernel.ObjectImpl, IdsKernel.IScriptEngine
	{
		public ScriptEngineImpl() { }
	}
} 
