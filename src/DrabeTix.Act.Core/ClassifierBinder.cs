namespace DrabeTix.Act.Core {
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.Serialization;

	/// <summary>
	/// Binder for reading classifier files and indexes. It lets through only the types these are
	/// written with: those of the classifier's assembly, the header's type and the types of its
	/// fields, and the lists, dictionaries and values of the runtime that they hold; any other type
	/// stops the read.
	/// </summary>
	internal class ClassifierBinder : SerializationBinder {
		private static readonly Type[] runtimeTypes = new Type[] {
			typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>),
			EqualityComparer<string>.Default.GetType().GetGenericTypeDefinition()
		};

		private Assembly classifierAssembly;
		private List<Type> headerTypes = new List<Type>();

		internal ClassifierBinder( Assembly classifierAssembly, object header ) {
			this.classifierAssembly = classifierAssembly;
			if(header != null){
				headerTypes.Add(header.GetType());
				foreach(FieldInfo field in header.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)){
					headerTypes.Add(field.FieldType);
				}
			}
		}

		public override Type BindToType( string assemblyName, string typeName ) {
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if(type == null || !IsWritten(type)){
				throw new SerializationException("Type " + typeName + " is not part of a classifier file.");
			}
			return type;
		}

		private bool IsWritten( Type type ) {
			if(headerTypes.Contains(type)){
				return true;
			}
			if(type.IsArray){
				return IsWritten(type.GetElementType());
			}
			if(type.IsGenericType){
				foreach(Type argument in type.GetGenericArguments()){
					if(!IsWritten(argument)){
						return false;
					}
				}
				type = type.GetGenericTypeDefinition();
			}
			return type.Assembly.FullName == classifierAssembly.FullName || type.IsPrimitive || type == typeof(string) || Array.IndexOf(runtimeTypes, type) >= 0;
		}
	}
}
