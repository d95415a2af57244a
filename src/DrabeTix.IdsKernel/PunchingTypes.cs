/*
 * Keeps one true/false flag per PunchingType value in a dictionary that is filled when the object
 * is built, and reads and writes the flags through an indexer. PunchingTypes only adds
 * constructors that pass the start value on.
 */
namespace DrabeTix.IdsKernel
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    ///  Holds a flag for each hole punching type
    /// </summary>
    public class PunchingTypesBase
    {
        private Dictionary<PunchingType, bool> dictionary;

        public PunchingTypesBase()
            :this(false)
        {
        }
        public PunchingTypesBase([MarshalAs(UnmanagedType.U1)] bool initValue)
        {
            this.dictionary = new Dictionary<PunchingType, bool>();
            // Every value returned by Enum.GetValues gets an entry, so each defined PunchingType
            // can be read right after construction; the parameterless constructors start every
            // flag false.
            PunchingType[] types = (PunchingType[])Enum.GetValues(typeof(PunchingType));
            for (int idx = 0; idx < types.Length; ++idx)
            {
                this.dictionary.Add(types[idx], initValue);
            }
        }

        public bool this[PunchingType key]
        {
            [return: MarshalAs(UnmanagedType.U1)]get
            {
                // A value cast from an integer that no enum member has is missing from the
                // dictionary, so reading it throws KeyNotFoundException, while writing it through
                // the setter adds a new entry instead of throwing.
                return this.dictionary[key];
            }
            [param: MarshalAs(UnmanagedType.U1)]set
            {
                this.dictionary[key] = value;
            }
        }
    }

    [DefaultMember("Item")]
    public class PunchingTypes : PunchingTypesBase
    {
        public PunchingTypes()
            :base(false)
        {
        }
        public PunchingTypes([MarshalAs(UnmanagedType.U1)] bool initValue)
            :base(initValue)
        {
        }
    }
}
