/*
 * Declares a serializable exception type with parameterless and serialization constructors, and
 * four identically shaped assembly attributes in separate namespaces whose constructors discard
 * their name argument.
 */
using System;

namespace b
{
    /// <summary>
    /// Serializable together with the protected serialization constructor lets the exception be
    /// rebuilt from serialized data, for example when it crosses an application domain boundary.
    /// </summary>
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException() : base()
        {
        }
    }
}//ns


namespace vc.cppcli.attributes.z
{
    /// <summary>
    /// AllowMultiple lets one assembly carry several instances, each with its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}

namespace vc.cppcli.attributes.u
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}

namespace vc.cppcli.attributes.ab
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}

namespace vc.cppcli.attributes.m
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}
