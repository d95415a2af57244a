/*
 * Keeps one on/off flag for each PatchcodeType value, mirroring BarcodeTypesBase. The constructor
 * fills a dictionary from Enum.GetValues with a single starting value, and the indexer reads and
 * writes those flags. PatchcodeTypes only forwards the constructors and marks the indexer, Item,
 * as its default member.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    public class PatchcodeTypesBase {
        private System.Collections.Generic.Dictionary<DrabeTix.IdsKernel.PatchcodeType, bool> dictionary;
        public PatchcodeTypesBase() : 
                this(false) {
        }
        public PatchcodeTypesBase([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool initValue) {
            this.dictionary = new System.Collections.Generic.Dictionary<DrabeTix.IdsKernel.PatchcodeType, bool>();
            int index = 0;
            DrabeTix.IdsKernel.PatchcodeType[] patchcodeTypes = ((DrabeTix.IdsKernel.PatchcodeType[])(System.Enum.GetValues(typeof(DrabeTix.IdsKernel.PatchcodeType))));
            // An enum with no names skips the loop and leaves the dictionary empty.
            if ((0 < patchcodeTypes.Length)) {
                do {
                    // Add rejects repeated keys, so two enum names sharing one value would make
                    // this constructor throw ArgumentException.
                    this.dictionary.Add(patchcodeTypes[index], initValue);
                    index = (index + 1);
                }
                while ((index < patchcodeTypes.Length));
            }
        }
        /// <summary>
        /// Getting a key absent from the dictionary throws KeyNotFoundException; setting one adds
        /// it.
        /// </summary>
        public bool this[DrabeTix.IdsKernel.PatchcodeType key] {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get {
                return this.dictionary[key];
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set {
                this.dictionary[key] = value;
            }
        }
    }
}
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    [System.Reflection.DefaultMember("Item")]
    public class PatchcodeTypes
        : DrabeTix.IdsKernel.PatchcodeTypesBase {
        public PatchcodeTypes([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool initValue) : 
                base(initValue) {
        }
        /// <summary>
        /// A new PatchcodeTypes() starts with every flag false.
        /// </summary>
        public PatchcodeTypes() : 
                base(false) {
        }
    }
}
