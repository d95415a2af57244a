/*
 * Typed accessors over a node's parameter table for database matching settings. Each property
 * reads or writes one entry of Params, picked by a fixed numeric key, through the interface that
 * entry must implement (IString, IFile, IFloat or IInt). Sub-objects come from Children the same
 * way. Enum settings are stored either as the enum's integer or as a lowercase keyword. Keyword
 * getters throw on text they do not recognise, and keyword setters keep the stored text for an
 * enum value they have no case for. DbParamsImpl reaches the other two types through its
 * NormParams and FormatParams children.
 */
using System;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    /// <summary>
    /// Three string settings; a get or set throws InvalidCastException if the keyed entry does not
    /// implement IString.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DbFormatParamsImpl : NodeImpl, IDbFormatParams
    {
        public virtual string ParamFormatFilter
        {
            get
            {
                return ((IString)Params.At(5817u)).Value;
            }
            set
            {
                ((IString)Params.At(5817u)).Value = value;
            }
        }

        public virtual string ParamFormatArgs
        {
            get
            {
                return ((IString)Params.At(5818u)).Value;
            }
            set
            {
                ((IString)Params.At(5818u)).Value = value;
            }
        }

        public virtual string ParamFormatString
        {
            get
            {
                return ((IString)Params.At(5819u)).Value;
            }
            set
            {
                ((IString)Params.At(5819u)).Value = value;
            }
        }
    }

    /// <summary>
    /// ParamSynomynFile goes through IFile rather than IString, and the nested format settings are
    /// the child keyed 5854 of this node.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DbNormParamsImpl : NodeImpl, IDbNormParams
    {
        public virtual string ParamSynomynFile
        {
            get
            {
                return ((IFile)Params.At(5852u)).Value;
            }
            set
            {
                ((IFile)Params.At(5852u)).Value = value;
            }
        }

        public virtual string ParamTranslation
        {
            get
            {
                return ((IString)Params.At(5853u)).Value;
            }
            set
            {
                ((IString)Params.At(5853u)).Value = value;
            }
        }

        public virtual string ParamAlphabet
        {
            get
            {
                return ((IString)Params.At(5855u)).Value;
            }
            set
            {
                ((IString)Params.At(5855u)).Value = value;
            }
        }

        public virtual IDbFormatParams FormatParams => (IDbFormatParams)Children.At(5854u);
    }

    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DbParamsImpl : NodeImpl, IDbParams
    {
        public virtual string ParamDbColumnName
        {
            get
            {
                return ((IString)Params.At(5802u)).Value;
            }
            set
            {
                ((IString)Params.At(5802u)).Value = value;
            }
        }

        /// <summary>
        /// Uses the same key, 5553, as PhraseFieldImpl.ParamMatchRate.
        /// </summary>
        public virtual double ParamMatchRate
        {
            get
            {
                return ((IFloat)Params.At(5553u)).Value;
            }
            set
            {
                ((IFloat)Params.At(5553u)).Value = value;
            }
        }

        /// <summary>
        /// Stored as a plain int, and the cast back to DbParamsSignificance does no range check, so
        /// an integer with no matching member comes back as that raw number.
        /// </summary>
        public virtual DbParamsSignificance ParamSignificance
        {
            get
            {
                return (DbParamsSignificance)((IInt)Params.At(5804u)).Value;
            }
            set
            {
                ((IInt)Params.At(5804u)).Value = (int)value;
            }
        }

        public virtual DbParamsExistence ParamExistance
        {
            get
            {
                // Comparison is exact and case-sensitive, so for example "Mandatory" or a null
                // value matches none of the three keywords and reaches the throw.
                string value = ((IString)Params.At(5810u)).Value;
                if (value == "mandatory")
                {
                    return DbParamsExistence.Mandatory;
                }
                if (value == "optional")
                {
                    return DbParamsExistence.Optional;
                }
                if (value == "unique")
                {
                    return DbParamsExistence.Unique;
                }
                throw new Exception("Unknown parameter existence appearance.");
            }
            set
            {
                // The entry is fetched before the enum is checked, so a wrong key type fails even
                // for an unlisted value. Such a value writes nothing and keeps the previous
                // keyword.
                IString val = (IString)Params.At(5810u);
                if (value == DbParamsExistence.Mandatory)
                {
                    val.Value = "mandatory";
                }
                else if (value == DbParamsExistence.Optional)
                {
                    val.Value = "optional";
                }
                else if (value == DbParamsExistence.Unique)
                {
                    val.Value = "unique";
                }
            }
        }

        public virtual DbParamMatchQuality ParamMatchQuality
        {
            get
            {
                // Five keywords map to five qualities, and the test order does not matter because
                // each comparison is exact. Any other text, including null, throws.
                string value = ((IString)Params.At(5808u)).Value;
                if (value == "high")
                {
                    return DbParamMatchQuality.High;
                }
                if (value == "low")
                {
                    return DbParamMatchQuality.Low;
                }
                if (value == "max")
                {
                    return DbParamMatchQuality.Max;
                }
                if (value == "medium")
                {
                    return DbParamMatchQuality.Medium;
                }
                if (value == "min")
                {
                    return DbParamMatchQuality.Min;
                }
                throw new Exception("Unknown parameter existence appearance.");
            }
            set
            {
                // Writes exactly the keywords the getter accepts, so a value written here reads
                // back as the same enum member.
                IString val = (IString)Params.At(5808u);
                if (value == DbParamMatchQuality.High)
                {
                    val.Value = "high";
                }
                else if (value == DbParamMatchQuality.Low)
                {
                    val.Value = "low";
                }
                else if (value == DbParamMatchQuality.Max)
                {
                    val.Value = "max";
                }
                else if (value == DbParamMatchQuality.Medium)
                {
                    val.Value = "medium";
                }
                else if (value == DbParamMatchQuality.Min)
                {
                    val.Value = "min";
                }
            }
        }

        /// <summary>
        /// Both children are read from this node, under keys 5807 and 5806. NormParams.FormatParams
        /// is read instead from key 5854 on the normalisation child.
        /// </summary>
        public virtual IDbNormParams NormParams => (IDbNormParams)Children.At(5807u);

        public virtual IDbFormatParams FormatParams => (IDbFormatParams)Children.At(5806u);
    }

}
