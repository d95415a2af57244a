/*
 * Keeps one on/off flag per BarcodeType value in a dictionary, filled at construction so that
 * every defined enum value already has an entry. BarcodeTypesBase does the work; BarcodeTypes only
 * adds the DefaultMember attribute and forwards both constructors, with the parameterless one
 * starting every flag at false.
 */
namespace DrabeTix.IdsKernel {
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    public class BarcodeTypesBase {
        private System.Collections.Generic.Dictionary<DrabeTix.IdsKernel.BarcodeType, bool> dictionary;
        public BarcodeTypesBase() : 
                this(false) {
        }
        public BarcodeTypesBase([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool initValue) {
            this.dictionary = new System.Collections.Generic.Dictionary<DrabeTix.IdsKernel.BarcodeType, bool>();
            int index = 0;
            // Enum.GetValues returns one element per named constant, so Add would throw
            // ArgumentException if two names shared a value.
            DrabeTix.IdsKernel.BarcodeType[] barcodeTypes = ((DrabeTix.IdsKernel.BarcodeType[])(System.Enum.GetValues(typeof(DrabeTix.IdsKernel.BarcodeType))));
            if ((0 < barcodeTypes.Length)) {
                do {
                    this.dictionary.Add(barcodeTypes[index], initValue);
                    index = (index + 1);
                }
                while ((index < barcodeTypes.Length));
            }
        }
        /// <summary>
        /// Reading a value that was never added, such as an int cast to BarcodeType outside its
        /// names, throws KeyNotFoundException, while writing one adds a new entry.
        /// </summary>
        public bool this[DrabeTix.IdsKernel.BarcodeType key] {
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
    public class BarcodeTypes
        : DrabeTix.IdsKernel.BarcodeTypesBase {
        public BarcodeTypes([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool initValue) : 
                base(initValue) {
        }
        public BarcodeTypes() : 
                base(false) {
        }
    }
}
