// Stand-in for Microsoft.JScript.JScriptCodeProvider (the JScript .NET code provider of the .NET
// Framework, not in Mono and served by no registry). No JScript compiler is behind it: the
// CodeDomProvider base reports that it has no compiler when a JScript script is compiled.
using System.CodeDom.Compiler;

namespace Microsoft.JScript
{
	public class JScriptCodeProvider : CodeDomProvider
	{
		public override string FileExtension
		{
			get { return "js"; }
		}

#pragma warning disable 618
		public override ICodeGenerator CreateGenerator()
		{
			return null;
		}

		public override ICodeCompiler CreateCompiler()
		{
			return null;
		}
#pragma warning restore 618
	}
}
