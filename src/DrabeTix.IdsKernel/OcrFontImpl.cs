/*
 * Typed view of one OCR font node, with each property mapped to a Params entry keyed from 8021
 * upward. The font name is stored as an int, and the spacing mode as one of four hyphenated
 * keywords. OcrParamImpl hands out two of these nodes through ParamFont1 and ParamFont2. Accessors
 * fail with InvalidCastException if an entry lacks the expected interface.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class OcrFontImpl : NodeImpl, IOcrFont
    {
        /// <summary>
        /// Cast from the stored int without a range check, so a number no FontName member defines
        /// is returned unchanged.
        /// </summary>
        public virtual FontName ParamFontName
        {
            get
            {
                return (FontName)((IInt)Params.At(8021u)).Value;
            }
            set
            {
                ((IInt)Params.At(8021u)).Value = (int)value;
            }
        }

        public virtual double ParamConfidence
        {
            get
            {
                return ((IFloat)Params.At(8022u)).Value;
            }
            set
            {
                ((IFloat)Params.At(8022u)).Value = value;
            }
        }

        public virtual FontSpacing ParamSpacing
        {
            get
            {
                // The two fixed modes differ only in "with" or "without", so the whole string must
                // match exactly; "fixed" alone matches nothing and throws.
                string value = ((IString)Params.At(8023u)).Value;
                if (value == "auto")
                {
                    return FontSpacing.Auto;
                }
                if (value == "fixed-with-known-chardist")
                {
                    return FontSpacing.FixedKnownDistance;
                }
                if (value == "fixed-without-known-chardist")
                {
                    return FontSpacing.FixedUnknownDistance;
                }
                if (value == "variable")
                {
                    return FontSpacing.Variable;
                }
                throw new Exception("Unknown font spacing.");
            }
            set
            {
                IString val = (IString)Params.At(8023u);
                // Writes the same four keywords the getter accepts; an enum value outside them
                // leaves the stored keyword as it was.
                switch (value)
                {
                    case FontSpacing.Auto:
                        val.Value = "auto";
                        break;
                    case FontSpacing.FixedKnownDistance:
                        val.Value = "fixed-with-known-chardist";
                        break;
                    case FontSpacing.FixedUnknownDistance:
                        val.Value = "fixed-without-known-chardist";
                        break;
                    case FontSpacing.Variable:
                        val.Value = "variable";
                        break;
                }
            }
        }

        /// <summary>
        /// A plain int; this class applies no bounds and does not tie it to the spacing mode.
        /// </summary>
        public virtual int ParamCharacterDistance
        {
            get
            {
                return ((IInt)Params.At(8024u)).Value;
            }
            set
            {
                ((IInt)Params.At(8024u)).Value = value;
            }
        }

        public virtual bool ParamTrigramVerification
        {
            // The bool is marshalled as one byte and passed straight to the IBool entry.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(8025u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(8025u)).Value = value;
            }
        }

        public virtual bool ParamWordtypeVerification
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(8026u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(8026u)).Value = value;
            }
        }

        public virtual int ParamCharacterHeight
        {
            get
            {
                return ((IInt)Params.At(8120u)).Value;
            }
            set
            {
                ((IInt)Params.At(8120u)).Value = value;
            }
        }
    }
}
