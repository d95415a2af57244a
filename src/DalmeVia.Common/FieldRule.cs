/*
 * Holds rule configuration as plain data: a FieldRule owns an ordered list of RuleSequence
 * objects, and each subclass adds the parameters for one kind of step, mostly as unparsed strings.
 * Nothing here applies the rules; the classes only store settings and release them. Dispose
 * cascades from FieldRule through the virtual RuleSequence.Dispose, so each subclass clears its
 * own fields after the base clears Name. Clone on every class is shallow, so clones share
 * reference-typed fields with their source.
 */
using DrabeTix.Data.Xml;
using System.Collections.Generic;
using System.Xml;

namespace DalmeVia.Common
{
    public class FieldRule : System.ICloneable
    {
        /// <summary>
        /// MemberwiseClone copies the Sequences reference, not the list, so a clone and its source
        /// share the same sequence objects, and disposing either one empties the list both see.
        /// </summary>
        public object Clone()
        { return this.MemberwiseClone(); }

        /// <summary>
        /// Starts empty rather than null, but Dispose sets it to null, so code reading it after
        /// disposal must handle null.
        /// </summary>
        public List<RuleSequence> Sequences = new List<RuleSequence>();

        /// <summary>
        /// This is a plain method, not IDisposable, so a using block will not call it. The null
        /// check makes a second call do nothing. Each sequence's virtual Dispose runs before the
        /// list is cleared, so subclass fields are released too.
        /// </summary>
        public void Dispose()
        {
            if (this.Sequences != null)
            {
                foreach (RuleSequence s in this.Sequences)
                {
                    s.Dispose();
                }
                this.Sequences.Clear();
                this.Sequences = null;
            }
        }
    }

    /// <summary>
    /// Base of all sequence kinds; Dispose is virtual so a FieldRule can release any subclass
    /// through a RuleSequence reference.
    /// </summary>
    public class RuleSequence : System.ICloneable
    {
        public string Name;

        public object Clone()
        { return this.MemberwiseClone(); }

        public virtual void Dispose()
        {
            this.Name = null;
        }
    }
    /// <summary>
    /// FieldSequenceSet
    /// </summary>
    public class FieldSequenceSet : RuleSequence
    {
        /// <summary>
        /// Defaults to DataState.Valid when nothing assigns a state.
        /// </summary>
        public DataState State = DataState.Valid;
    }
    /// <summary>
    /// FieldSequenceTransChars
    /// </summary>
    public class FieldSequenceTransChars : RuleSequence
    {
        public string fromChars;
        public string toChars;
        /// <summary>
        /// Start and length are kept as strings; no parsing or range check happens in this class.
        /// </summary>
        public string start;
        public string length;
        public override void Dispose()
        {
            base.Dispose();
            this.fromChars = null;
            this.toChars = null;
            this.start = null;
            this.length = null;
        }
    }
    /// <summary>
    /// FieldSequenceCheckColumnSum
    /// </summary>
    public class FieldSequenceCheckColumnSum : RuleSequence
    {
        public string Column;
        public string TableName;
        /// <summary>
        /// Defaults to zero, unlike FieldSequenceFunction, whose Tolerance defaults to 0.02.
        /// </summary>
        public decimal Tolerance = 0.0M;

        public override void Dispose()
        {
            base.Dispose();
            this.Column = null; this.TableName = null;
        }
    }
    /// <summary>
    /// FieldSequenceCheckSum
    /// </summary>
    public class FieldSequenceCheckSum : RuleSequence
    {
        public string Method;

        public override void Dispose()
        {
            base.Dispose();
            this.Method = null;
        }
    }
    /// <summary>
    /// FieldSequenceDbContains
    /// </summary>
    public class FieldSequenceDbContains : RuleSequence
    {
        public string Ref;
        public override void Dispose()
        {
            base.Dispose();
            this.Ref = null;
        }
    }
    /// <summary>
    /// FieldSequenceFunction
    /// </summary>
    public class FieldSequenceFunction : RuleSequence
    {
        public string Function;
        public decimal Tolerance = 0.02M;
        public override void Dispose()
        {
            base.Dispose();
            this.Function = null;
        }
    }
    /// <summary>
    /// FieldSequenceDbTransform
    /// </summary>
    public class FieldSequenceDbTransform : RuleSequence
    {
        public string Ref;

        /// <summary>
        /// Defaults to true, while the other flags below start as false, the C# default for bool
        /// fields.
        /// </summary>
        public bool Checkonly = true;

        public bool AllowSubString;

        public bool ExcludeString;

        public bool RepSub;

        public bool NoCheck;

        public XmlDocument Translation;
        public override void Dispose()
        {
            base.Dispose();
            this.Translation = null;
        }
    }
    /// <summary>
    /// FieldSequenceNormFormat
    /// </summary>
    public class FieldSequenceNormFormat : RuleSequence
    {
        public string type;
        public string format;
        public string formatculture;
        public string parseculturelist;
        public string upperlimit;
        public string lowerlimit;
        public override void Dispose()
        {
            base.Dispose();
            this.type = null;
            this.format = null;
            this.formatculture = null;
            this.parseculturelist = null;
            this.parseculturelist = null;
            this.upperlimit = null;
            this.lowerlimit = null;
        }
    }
    /// <summary>
    /// FieldSequenceRegex
    /// </summary>
    public class FieldSequenceRegex : RuleSequence
    {
        public string pattern;
        public string replacement;
        public string stateMatch;
        public string stateNoMatch;
        public override void Dispose()
        {
            base.Dispose();
            this.pattern = null;
            this.replacement = null;
            this.stateMatch = null;
            this.stateNoMatch = null;
        }
    }
    /// <summary>
    /// FieldSequenceDelCChar
    /// </summary>
    public class FieldSequenceDelCChar : RuleSequence
    {
        /// <summary>
        /// Dispose sets this field to null without clearing the list, so another holder of the same
        /// list, such as a shallow clone, keeps its contents.
        /// </summary>
        public List<char> delcchar;
        public override void Dispose()
        {
            base.Dispose();
            this.delcchar = null;
        }
    }
}
