using System;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// Names, as "type,assembly", the descriptor (INormActionDescriptor) that gives a norm action
    /// its designer, name, category and image.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class NormActionDescriptorAttribute : Attribute
    {
        private string typeName;

        public NormActionDescriptorAttribute(string typeName)
        {
            this.typeName = typeName;
        }

        public string TypeName { get { return typeName; } }

        /// <summary>
        /// The descriptor type; throws when the type cannot be loaded.
        /// </summary>
        public Type Type { get { return Type.GetType(typeName, true); } }
    }

    /// <summary>
    /// What the sequence editor allows on a sequence: adding, moving, removing and renaming its
    /// actions, sub-sequences, the action types it takes (AllowTypes), and whether the type is
    /// hidden from the new-action menu of sequences that do not name it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class NormMenuAllowAttribute : Attribute
    {
        private bool hide;
        private bool allowAdd = true;
        private bool allowMove = true;
        private bool allowRemove = true;
        private bool allowRename = true;
        private bool allowSubsequences = true;
        private Type[] allowTypes;

        public bool Hide { get { return hide; } set { hide = value; } }
        public bool AllowAdd { get { return allowAdd; } set { allowAdd = value; } }
        public bool AllowMove { get { return allowMove; } set { allowMove = value; } }
        public bool AllowRemove { get { return allowRemove; } set { allowRemove = value; } }
        public bool AllowRename { get { return allowRename; } set { allowRename = value; } }
        public bool AllowSubsequences { get { return allowSubsequences; } set { allowSubsequences = value; } }
        public Type[] AllowTypes { get { return allowTypes; } set { allowTypes = value; } }
    }
}
