/*
 * Declares six identical assembly-level attributes, one in each nested namespace d through i, each
 * taking a single string name. None stores the argument, so the value survives only as constructor
 * data in the assembly's attribute metadata, readable through reflection metadata rather than
 * through any property.
 */
using System;

namespace vc
{
	namespace cppcli
	{
		namespace attributes
		{
			namespace d
			{
				/// <summary>
				/// AllowMultiple lets one assembly carry several of these, each with its own name;
				/// applying it to a type or member fails to compile.
				/// </summary>
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					/// <summary>
					/// The name is accepted and dropped, so an instance created through reflection
					/// holds no record of it.
					/// </summary>
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
			namespace e
			{
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
			namespace f
			{
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
			namespace g
			{
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
			namespace h
			{
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
			namespace i
			{
				/// <summary>
				/// Each namespace holds a distinct type with the same name, so a file importing two
				/// of these namespaces must qualify which attribute it means.
				/// </summary>
				[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
				class CppInlineNamespaceAttribute : Attribute
				{
					public CppInlineNamespaceAttribute(string name)
					{
					}
				}
			}
		}
	}
}
