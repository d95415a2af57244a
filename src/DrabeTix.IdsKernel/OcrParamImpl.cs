/*
 * Typed view of the OCR parameter node that ReadFieldImpl.OcrParam returns. From Params it exposes
 * the reader choice, font-selection switches, character set, OCR dictionary path, border cut, line
 * count and layout processing. Two font child nodes come from Children. The reader is kept as one
 * of three keywords. Character-set type and layout processing are stored as integers and cast to
 * their enums without range checks.
 */
using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class OcrParamImpl : NodeImpl, IOcrParam
    {
        public virtual OcrParamReader ParamReader
        {
            get
            {
                // Exact, case-sensitive match against three keywords. The two longer ones share
                // the "rs" prefix, so only equality keeps them apart. Anything else, including
                // null, throws.
                string value = ((IString)Params.At(8002u)).Value;
                if (value == "rs-voter")
                {
                    return OcrParamReader.Voter;
                }
                if (value == "rs")
                {
                    return OcrParamReader.RecoStar;
                }
                if (value == "rs-plr")
                {
                    return OcrParamReader.AEGReader;
                }
                throw new Exception("Unknown reader type.");
            }
            set
            {
                IString val = (IString)Params.At(8002u);
                // Each case writes back the keyword its getter case accepts; an unlisted enum
                // value writes nothing.
                switch (value)
                {
                    case OcrParamReader.Voter:
                        val.Value = "rs-voter";
                        break;
                    case OcrParamReader.RecoStar:
                        val.Value = "rs";
                        break;
                    case OcrParamReader.AEGReader:
                        val.Value = "rs-plr";
                        break;
                }
            }
        }

        public virtual bool ParamAutomaticFontSelection
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(8003u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(8003u)).Value = value;
            }
        }

        public virtual bool ParamMixedFont
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(8004u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(8004u)).Value = value;
            }
        }

        /// <summary>
        /// Key 8001 holds an int, while ParamCharacterSet below is a separate string entry under
        /// 8009, so the type and the set are stored independently.
        /// </summary>
        public virtual OcrParamCharacterSetType ParamCharacterSetType
        {
            get
            {
                return (OcrParamCharacterSetType)((IInt)Params.At(8001u)).Value;
            }
            set
            {
                ((IInt)Params.At(8001u)).Value = (int)value;
            }
        }

        public virtual bool ParamBorderCut
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(8101u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(8101u)).Value = value;
            }
        }

        /// <summary>
        /// Key 8100 here, distinct from TextFieldImpl.ParamNumberOfResultLines under 5216.
        /// </summary>
        public virtual int ParamNumberOfLines
        {
            get
            {
                return ((IInt)Params.At(8100u)).Value;
            }
            set
            {
                ((IInt)Params.At(8100u)).Value = value;
            }
        }

        /// <summary>
        /// Two separate font children under keys 8005 and 8006, each cast to IOcrFont; a child of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        public virtual IOcrFont ParamFont1 => (IOcrFont)Children.At(8005u);

        public virtual IOcrFont ParamFont2 => (IOcrFont)Children.At(8006u);

        public virtual string ParamCharacterSet
        {
            get
            {
                return ((IString)Params.At(8009u)).Value;
            }
            set
            {
                ((IString)Params.At(8009u)).Value = value;
            }
        }

        /// <summary>
        /// Read through IPath, like DictionaryImpl.ParamWordFile, rather than the IFile interface
        /// the phrase files use.
        /// </summary>
        public virtual string ParamOcrDictionary
        {
            get
            {
                return ((IPath)Params.At(8008u)).Value;
            }
            set
            {
                ((IPath)Params.At(8008u)).Value = value;
            }
        }

        public virtual OcrParamFieldLayoutProcessing ParamFieldLayoutProcessing
        {
            get
            {
                return (OcrParamFieldLayoutProcessing)((IInt)Params.At(8102u)).Value;
            }
            set
            {
                ((IInt)Params.At(8102u)).Value = (int)value;
            }
        }
    }

}
