/*
 * ReadFieldImpl exposes the OCR parameter child under key 5200. TextFieldImpl adds result-line
 * count, concatenation mode and blank-suppression settings kept in the node's Params.
 * Concatenation is stored as "lines" or "specs", and any other stored text makes the getter throw.
 */
using System;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class ReadFieldImpl : FieldImpl, IReadField
    {
        /// <summary>
        /// Reads the child keyed 5200 and casts it to IOcrParam; a child of another type raises
        /// InvalidCastException.
        /// </summary>
        public virtual IOcrParam OcrParam
        {
            get
            {
                Children.At(5200u);
                return (IOcrParam)Children.At(5200u);
            }
        }
    }

    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class TextFieldImpl : ReadFieldImpl, ITextField
    {
        public virtual int ParamNumberOfResultLines
        {
            get
            {
                return ((IInt)Params.At(5216u)).Value;
            }
            set
            {
                ((IInt)Params.At(5216u)).Value = value;
            }
        }

        public virtual ConcatMode ParamConcatMode
        {
            get
            {
                string value = ((IString)Params.At(5217u)).Value;
                if (value == "lines")
                {
                    return ConcatMode.Lines;
                }
                if (value == "specs")
                {
                    return ConcatMode.Specs;
                }
                throw new Exception("Unknown concat mode");
            }
            set
            {
                IString val = (IString)Params.At(5217u);
                // An enum value other than Lines or Specs matches no case and leaves the stored
                // keyword unchanged.
                switch (value)
                {
                    case ConcatMode.Lines:
                        val.Value = "lines";
                        break;
                    case ConcatMode.Specs:
                        val.Value = "specs";
                        break;
                }
            }
        }

        /// <summary>
        /// Stored as an int and cast back with no range check, under key 5218, while
        /// PhraseFieldImpl keeps its blank suppression under 5554.
        /// </summary>
        public virtual BlankSuppress ParamBlankSuppress
        {
            get
            {
                return (BlankSuppress)((IInt)Params.At(5218u)).Value;
            }
            set
            {
                ((IInt)Params.At(5218u)).Value = (int)value;
            }
        }
    }
}
