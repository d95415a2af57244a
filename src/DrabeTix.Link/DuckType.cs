/*
 * Builds C# source for an adapter class that implements interface T by forwarding every property
 * and method to the wrapped object, compiles it in memory with CSharpCodeProvider, and creates an
 * instance by passing the object to the generated constructor. MakeSource puts the class together
 * from the field, constructor, property and method generators. Each interface member is checked
 * against the source type by reflection while its text is built, so any mismatch throws before
 * compilation starts. Only string or primitive property types and string, primitive or void return
 * types are accepted. Each call generates and compiles a new assembly; nothing is cached between
 * calls.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace DrabeTix.Link
{
    /// <summary>
    ///     This class implements an adapter code generator and compiler.
    /// </summary>
    public static class DuckType
    {
        /// <summary>
        /// Used both as the generated field name and as the constructor parameter name; OBJ_REF is
        /// the qualified form, so the generated constructor body reads this.obj=obj without the
        /// parameter hiding the field.
        /// </summary>
        private const string OBJ_NAME = "obj";
        private const string OBJ_REF = "this.obj";

        /// <summary>
        /// Returns an instance implementing an interface by encapsulating any other object.
        /// </summary>
        /// <param name="obj">Object encapsulated.</param>
        /// <typeparam name="T">Type of target object.</typeparam>
        /// <returns>Duck wrapping the target object.</returns>
        /// <exception cref="Exception">The source object is null.</exception>
        /// <exception cref="Exception">The duck type must be an interface.</exception>
        /// <exception cref="Exception">The property type must be a string or a primitive type.</exception>
        /// <exception cref="Exception">The source type property is missing.</exception>
        /// <exception cref="Exception">The property type is not matching.</exception>
        /// <exception cref="Exception">The source type method is missing or not matching.</exception>
        /// <exception cref="Exception">Failed: {n} errors.</exception>
        public static T GetDuck<T>(object obj)
        {
            // Check object to encapsulate.
            if (obj == null)
                throw new Exception("Source object must not be null.");
            // The runtime type of the object is used, not a declared type, so members are matched
            // on the concrete class and the generated field and constructor are typed as that
            // class.
            Type oType = obj.GetType();

            // Check interface.
            Type tType = typeof (T);
            // The generated class lists this type after the colon, so it must be an interface for
            // the adapter to implement it rather than derive from it.
            if (!tType.IsInterface)
                throw new Exception("Destination type must be an interface.");

            // Generate source code of the adapter type.
            string tTypeName = (tType.FullName + "_FROM_" + oType.FullName).Replace('.', '_');
            // The adapter name is a valid identifier with no namespace: for T = A.IFoo and a
            // source of type B.Bar it is A_IFoo_FROM_B_Bar, which is also the name looked up in
            // the compiled assembly.
            string adpterType = MakeSource(tTypeName, oType, tType);

            // Get basic compiler options and source code.
            CompilerParameters options = GetCompilerOptions(tTypeName, oType, tType);

            // Compile code.
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, adpterType);

            // Check compilation success.
            if (results.Errors.HasErrors)
                throw new Exception(GetErrors(results, options, adpterType));

            // Get the newly generated type.
            Type type = results.CompiledAssembly.GetType(tTypeName, true);

            // Create an instance of the adapter type and assign source object.
            T duck = (T) Activator.CreateInstance(type, new object[] {obj});

            // Return the instance just created.
            return duck;
        }

        #region Code generator

        /// <summary>
        /// Get options for the compiler.
        /// </summary>
        /// <param name="tTypeName"></param>
        /// <param name="oType"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        private static CompilerParameters GetCompilerOptions(string tTypeName, Type oType, Type iType)
        {
            // The compiler gets as references the assemblies that define the source type and the
            // interface, because the generated code names both types.
            List<string> assemblyLocations = new List<string>();

            foreach (var currentType in new[] {oType, iType})
            {
                string currentLocation = currentType.Assembly.Location;
                // When both types live in the same assembly, its location is added once.
                if (!assemblyLocations.Contains(currentLocation))
                {
                    assemblyLocations.Add(currentLocation);
                }
            }

            // GenerateInMemory loads the result, so GetDuck can read CompiledAssembly directly;
            // the output name is derived from the adapter type name.
            CompilerParameters options = new CompilerParameters(assemblyLocations.ToArray())
            {
                GenerateExecutable = false,
                OutputAssembly = tTypeName + "Assembly",
                GenerateInMemory = true,
                TreatWarningsAsErrors = false
            };

            return options;
        }

        /// <summary>
        /// The message starts with the error count, adds the line number and text of each error,
        /// and ends with the full generated source, so the reported line numbers can be matched
        /// against it.
        /// </summary>
        private static string GetErrors(CompilerResults results, CompilerParameters options, string source)
        {
            string errors = string.Format("Failed: {0} errors", results.Errors.Count);
            foreach (CompilerError error in results.Errors)
            {
                errors += string.Format("\r\nLine: {0} Error: {1}", error.Line, error.ErrorText);
            }

            errors += "\r\n\r\n" + source;
            return errors;
        }

        /// <summary>
        /// Build an adapter class.
        /// </summary>
        /// <param name="tTypeName"></param>
        /// <param name="oType"></param>
        /// <param name="iType"></param>
        /// <returns></returns>
        private static string MakeSource(string tTypeName, Type oType, Type iType)
        {
            // These strings only lay out the generated text; the compiler ignores the whitespace.
            string nl = "\n";
            string nl1 = nl + "\t";

            // The result has the form "public class Name : Interface { field ctor properties
            // methods }".
            return new StringBuilder()
                .Append("public class ").Append(tTypeName)
                .Append(nl1).Append(": ").Append(iType.FullName)
                .Append(nl).Append("{")
                .Append(nl1).Append(MakeObjField(nl1, oType))
                .Append(nl1).Append(MakeCtor(nl1, oType, tTypeName))
                .Append(nl1).Append(MakeProperties(nl1, oType, iType))
                .Append(nl1).Append(MakeMethods(nl1, oType, iType))
                .Append(nl).Append("}")
                .ToString();
        }

        /// <summary>
        /// Emits "private Full.Source.Type obj;", so generated calls bind to the source type's
        /// members at compile time.
        /// </summary>
        private static string MakeObjField(string nl1, Type oType)
        {
            return new StringBuilder("private ").Append(oType.FullName).Append(" ").Append(OBJ_NAME).Append(";")
                .ToString();
        }

        /// <summary>
        /// Emits a constructor taking the source type; Activator.CreateInstance in GetDuck supplies
        /// the wrapped object through it.
        /// </summary>
        private static string MakeCtor(string nl1, Type oType, string tTypeName)
        {
            string nl2 = nl1 + "\t";
            return new StringBuilder("public ")
                .Append(tTypeName).Append("(").Append(oType.FullName).Append(" ").Append(OBJ_NAME).Append(")")
                .Append(nl1).Append("{")
                .Append(nl2).Append(OBJ_REF).Append("=").Append(OBJ_NAME).Append(";")
                .Append(nl1).Append("}")
                .ToString();
        }

        private static string MakeProperties(string nl, Type oType, Type iType)
        {
            StringBuilder sb = new StringBuilder();
            // Type.GetProperties on an interface does not return members of its base interfaces,
            // so those are concatenated to cover the whole contract.
            foreach (var iPropertyInfo in new[] {iType}.Concat(iType.GetInterfaces()).SelectMany(t => t.GetProperties()))
            {
                sb.Append(nl).Append(MakeProperty(nl, oType, iType, iPropertyInfo));
            }
            return sb.ToString();
        }


        private static string MakeProperty(string nl1, Type oType, Type iType, PropertyInfo iPropertyInfo)
        {
            // IsPrimitive covers types such as bool, int, double and char; string is allowed
            // explicitly, while decimal, DateTime, enums and classes are rejected.
            if (!iPropertyInfo.PropertyType.IsPrimitive && iPropertyInfo.PropertyType != typeof (string))
                throw new Exception("The property type must be a string or a primitive type. " +
                                    string.Format("The property name is '{0}'.", iPropertyInfo.Name) + " " +
                                    string.Format("The property type is '{0}'.", iPropertyInfo.PropertyType.FullName));

            // The source property is found by name among public members; its type must then equal
            // the interface's exactly, so int against long is rejected.
            var oPropertyInfo = oType.GetProperty(iPropertyInfo.Name);
            if (oPropertyInfo == null)
                throw new Exception("The source type property is missing. " +
                                    string.Format("The property name is '{0}'.", iPropertyInfo.Name));
            if (oPropertyInfo.PropertyType != iPropertyInfo.PropertyType)
                throw new Exception("The property type is not matching. " +
                                    string.Format("The property name is '{0}'.", iPropertyInfo.Name) + " " +
                                    string.Format("The property type expected is '{0}'.", iPropertyInfo.PropertyType.FullName) +
                                    " " +
                                    string.Format("The property type found is '{0}'.", oPropertyInfo.PropertyType.FullName));

            string nl2 = nl1 + "\t";
            // An accessor generator returns null when the interface lacks that accessor, and
            // appending null adds nothing, so only the accessors the interface declares are
            // emitted.
            return new StringBuilder("public")
                .Append(" ").Append(iPropertyInfo.PropertyType.FullName)
                .Append(" ").Append(iPropertyInfo.Name)
                .Append(nl1).Append("{")
                .Append(nl2).Append(MakeGetAccessor(nl2, oType, iType, oPropertyInfo, iPropertyInfo))
                .Append(nl2).Append(MakeSetAccessor(nl2, oType, iType, oPropertyInfo, iPropertyInfo))
                .Append(nl1).Append("}")
                .ToString();
        }

        private static string MakeGetAccessor(string nl, Type oType, Type iType, PropertyInfo oPropertyInfo,
                                              PropertyInfo iPropertyInfo)
        {
            // The source needs a getter only when the interface declares one.
            if (!iPropertyInfo.CanRead)
                return null;
            if (!oPropertyInfo.CanRead)
                throw new Exception("The property found has no get accessor. " +
                                    string.Format("The property name is '{0}'.", iPropertyInfo.Name));

            // Produces, for a property Name, the text "get {return this.obj.Name;}".
            return new StringBuilder(nl)
                .Append("get")
                .Append(" ").Append("{")
                .Append("return ").Append(OBJ_REF).Append(".").Append(iPropertyInfo.Name).Append(";")
                .Append("}")
                .ToString();
        }

        private static string MakeSetAccessor(string nl, Type oType, Type iType, PropertyInfo oPropertyInfo,
                                              PropertyInfo iPropertyInfo)
        {
            // The source needs a setter only when the interface declares one.
            if (!iPropertyInfo.CanWrite)
                return null;
            if (!oPropertyInfo.CanWrite)
                throw new Exception("The property found has no set accessor. " +
                                    string.Format("The property name is '{0}'.", iPropertyInfo.Name));

            // Produces, for a property Name, the text "set {this.obj.Name=value;}".
            return new StringBuilder(nl)
                .Append("set")
                .Append(" ").Append("{")
                .Append(OBJ_REF).Append(".").Append(iPropertyInfo.Name).Append("=value;")
                .Append("}")
                .ToString();
        }

        private static string MakeMethods(string nl, Type oType, Type iType)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var iMethodInfo in new[] {iType}.Concat(iType.GetInterfaces()).SelectMany(t => t.GetMethods()))
            {
                // Property accessors are already covered by MakeProperties; the test is on the
                // name prefix only, so any method whose name begins with get_ or set_ is skipped
                // as well.
                if (iMethodInfo.Name.StartsWith("set_") || iMethodInfo.Name.StartsWith("get_"))
                    continue;

                sb.Append(nl).Append(MakeMethod(nl, oType, iType, iMethodInfo));
            }
            return sb.ToString();
        }

        private static string MakeMethod(string nl1, Type oType, Type iType, MethodInfo iMethodInfo)
        {
            // Same restriction as for properties, with void also allowed.
            if (!iMethodInfo.ReturnType.IsPrimitive && iMethodInfo.ReturnType != typeof (string) &&
                iMethodInfo.ReturnType != typeof (void))
                throw new Exception("The method return type must be void or string or a primitive type. " +
                                    string.Format("The method name is '{0}'.", iMethodInfo.Name) + " " +
                                    string.Format("The method return type is '{0}'.", iMethodInfo.ReturnType.FullName));

            // The source method is looked up by name alone; if the source type has several public
            // methods with that name, Type.GetMethod throws AmbiguousMatchException.
            var oMethodInfo = oType.GetMethod(iMethodInfo.Name);
            if (oMethodInfo == null)
                throw new Exception("The source type method is missing. " +
                                    string.Format("The method name is '{0}'.", iMethodInfo.Name));
            if (oMethodInfo.ReturnType != iMethodInfo.ReturnType)
                throw new Exception("The method return type is not matching. " +
                                    string.Format("The method name is '{0}'.", iMethodInfo.Name) + " " +
                                    string.Format("The method return type expected is '{0}'.", iMethodInfo.ReturnType.FullName) + " " +
                                    string.Format("The method return type found is '{0}'.", oMethodInfo.ReturnType.FullName));

            // Throws unless the parameter lists have the same length and the same type at each
            // position.
            CompareParameters(oMethodInfo, iMethodInfo);

            string nl2 = nl1 + "\t";
            return new StringBuilder("public")
                .Append(" ").Append(iMethodInfo.ReturnType != typeof (void) ? iMethodInfo.ReturnType.FullName : "void")
                .Append(" ").Append(iMethodInfo.Name)
                .Append("(").Append(MakeMethodParams(iMethodInfo, true)).Append(")")
                .Append(nl1).Append("{")
                .Append(nl2).Append(MakeMethodBody(nl2, oType, iType, oMethodInfo, iMethodInfo))
                .Append(nl1).Append("}")
                .ToString();
        }

        private static void CompareParameters(MethodInfo oMethodInfo, MethodInfo iMethodInfo)
        {
            var oParams = oMethodInfo.GetParameters();
            var iParams = iMethodInfo.GetParameters();
            // Counts are compared first so the positional loop below cannot index past the source
            // array.
            if (oParams.Length != iParams.Length)
                throw new Exception("The method parameter count is not matching. " +
                                    string.Format("The method name is '{0}'.", iMethodInfo.Name));

            for (int i = 0; i < iParams.Length; i++)
            {
                var oParam = oParams[i];
                var iParam = iParams[i];
                // Types must be identical; a source parameter of type long does not satisfy an
                // interface parameter of type int.
                if (oParam.ParameterType != iParam.ParameterType)
                    throw new Exception("The method parameter type is not matching. " +
                                        string.Format("The method name is '{0}'.", iMethodInfo.Name) + " " +
                                        string.Format("The parameter index is '{0}'.", i) + " " +
                                        string.Format("The parameter type expected is '{0}'.", iParam.ParameterType.FullName) + " " +
                                        string.Format("The parameter type found is '{0}'.", oParam.ParameterType.FullName));
            }
        }

        /// <summary>
        /// With includeType it yields a declaration list such as "System.Int32 a,System.String b";
        /// without it yields the call arguments "a,b". sep starts as null so no comma precedes the
        /// first item.
        /// </summary>
        private static string MakeMethodParams(MethodInfo iMethodInfo, bool includeType)
        {
            string sep = null;
            StringBuilder sb = new StringBuilder();
            foreach (var param in iMethodInfo.GetParameters())
            {
                sb.Append(sep);
                if (includeType)
                {
                    sb.Append(param.ParameterType.FullName).Append(" ");
                }
                sb.Append(param.Name);
                sep = ",";
            }

            return sb.ToString();
        }

        private static string MakeMethodBody(string nl1, Type oType, Type iType, MethodInfo oMethodInfo, MethodInfo iMethodInfo)
        {
            StringBuilder sb = new StringBuilder();

            // Only non-void methods pass the source method's result back.
            if (iMethodInfo.ReturnType != typeof (void))
            {
                sb.Append("return ");
            }

            // For a method Compute(a, b) returning a value, the body is "return
            // this.obj.Compute(a,b);".
            sb.Append(OBJ_REF).Append(".").Append(iMethodInfo.Name)
                .Append("(").Append(MakeMethodParams(iMethodInfo, false)).Append(")")
                .Append(";");

            return sb.ToString();
        }
        #endregion  // Code generator

    }
}
