/*
 * Exposes a US address field's database file, recipient and shape as properties over the inherited
 * Params collection. The shape is kept as text and translated to and from AddressFieldShape, while
 * the recipient is an int cast to its enum.
 */
namespace DrabeTix.IdsKernel {
    using System;
    internal class USAddressFieldImpl
        : DrabeTix.IdsKernel.BasicFrescoFieldImpl,
        DrabeTix.IdsKernel.IUSAddressField {
        /// <summary>
        /// Uses id 5656, the same id FuzzyDbFieldImpl.ParamDbFile uses.
        /// </summary>
        public virtual string ParamDbFile {
            get {
                return ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5656))))).Value;
            }
            set {
                ((DrabeTix.IdsKernel.IFile)(this.Params.At(((uint)(5656))))).Value = value;
            }
        }
        public virtual DrabeTix.IdsKernel.USAddressFieldRecipient ParamRecipient {
            get {
                // Unchecked cast: an unnamed int returns an undefined USAddressFieldRecipient.
                return ((DrabeTix.IdsKernel.USAddressFieldRecipient)(((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5619))))).Value));
            }
            set {
                ((DrabeTix.IdsKernel.IInt)(this.Params.At(((uint)(5619))))).Value = ((int)(value));
            }
        }
        public virtual DrabeTix.IdsKernel.AddressFieldShape ParamShape {
            get {
                // Comparison is ordinal and case-sensitive, so "Block" or a null value falls
                // through to the exception.
                string shape = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5618))))).Value;
                if ((shape == "block")) {
                    return DrabeTix.IdsKernel.AddressFieldShape.Block;
                }
                else {
                    if ((shape == "flat")) {
                        return DrabeTix.IdsKernel.AddressFieldShape.Flat;
                    }
                    else {
                        if ((shape == "blockAndFlat")) {
                            return DrabeTix.IdsKernel.AddressFieldShape.BlockAndFlat;
                        }
                        else {
                            throw new System.Exception("Unknown address field shape parameter.");
                        }
                    }
                }
            }
            set {
                DrabeTix.IdsKernel.IString shapeParam = ((DrabeTix.IdsKernel.IString)(this.Params.At(((uint)(5618)))));
                // Each enum value writes the exact text the getter accepts, so a set followed by a
                // get round-trips; an undefined enum value writes nothing and keeps the old text.
                switch (value) {
                    case DrabeTix.IdsKernel.AddressFieldShape.Block:
                        shapeParam.Value = "block";
                        break;
                    case DrabeTix.IdsKernel.AddressFieldShape.Flat:
                        shapeParam.Value = "flat";
                        break;
                    case DrabeTix.IdsKernel.AddressFieldShape.BlockAndFlat:
                        shapeParam.Value = "blockAndFlat";
                        break;
                }
            }
        }
    }
}
