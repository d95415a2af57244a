/*
 * Implements the phrase and regular-expression field types on top of ReadFieldImpl, plus a
 * standalone phrase-set node. Each property is a thin view over one entry of the node's Params or
 * one child in Children, picked by a numeric key, with no caching here. String lists are copied
 * into new arrays on read and rebuilt by clear-and-add on write. A phrase field's scope is packed
 * from a vector of id/boolean pairs into flags. Other enum settings are kept either as integers or
 * as keywords. PhraseSetFieldImpl inherits all of PhraseFieldImpl and adds a match width and
 * height.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DrabeTix.IdsKernel
{
    /// <summary>
    /// The phrase list and phrase file use keys 5551 and 5552, the same ones PhraseSetImpl uses, so
    /// both types address a node's phrase data identically.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class PhraseFieldImpl : ReadFieldImpl, IPhraseField
    {
        public virtual string[] ParamPhraseList
        {
            get
            {
                IStringVector phrases = ((IStrings)Params.At(5551u)).Value;
                int index = 0;
                // The array is sized from Count under a checked conversion and filled in
                // enumeration order. The enumerator is disposed in finally, so it is released even
                // if a cast to string fails mid-copy.
                string[] array = new string[checked((int)phrases.Count)];
                System.Collections.IEnumerator enumerator = phrases.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string s = (string)enumerator.Current;
                        array[index] = s;
                        index = checked(index + 1);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
                return array;
            }
            set
            {
                IStringVector phrases = ((IStrings)Params.At(5551u)).Value;
                // Replaces rather than appends: assigning {"a", "b"} over an old list {"x"} leaves
                // exactly "a", "b". An empty array leaves the list empty, and a null array throws
                // at value.Length after the clear has already emptied it.
                phrases.clear();
                int index = 0;
                if (checked(0 < value.Length))
                {
                    do
                    {
                        phrases.add(value[index]);
                        index = checked(index + 1);
                    }
                    while (checked(index < value.Length));
                }
            }
        }

        public virtual string ParamPhraseFile
        {
            get
            {
                return ((IFile)Params.At(5552u)).Value;
            }
            set
            {
                ((IFile)Params.At(5552u)).Value = value;
            }
        }

        /// <summary>
        /// Same copy-out and clear-and-rebuild pattern as ParamPhraseList, on the entry keyed 5556.
        /// </summary>
        public virtual string[] ParamExclusionList
        {
            get
            {
                IStringVector exclusions = ((IStrings)Params.At(5556u)).Value;
                int index = 0;
                string[] array = new string[checked((int)exclusions.Count)];
                System.Collections.IEnumerator enumerator = exclusions.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string s = (string)enumerator.Current;
                        array[index] = s;
                        index = checked(index + 1);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
                return array;
            }
            set
            {
                IStringVector exclusions = ((IStrings)Params.At(5556u)).Value;
                exclusions.clear();
                int index = 0;
                if (checked(0 < value.Length))
                {
                    do
                    {
                        exclusions.add(value[index]);
                        index = checked(index + 1);
                    }
                    while (checked(index < value.Length));
                }
            }
        }

        public virtual string ParamExclusionFile
        {
            get
            {
                return ((IFile)Params.At(5557u)).Value;
            }
            set
            {
                ((IFile)Params.At(5557u)).Value = value;
            }
        }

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
        /// A plain int under key 5555; no bounds are applied here.
        /// </summary>
        public virtual int ParamMatchCount
        {
            get
            {
                return ((IInt)Params.At(5555u)).Value;
            }
            set
            {
                ((IInt)Params.At(5555u)).Value = value;
            }
        }

        public virtual BlankSuppress ParamBlankSuppress
        {
            get
            {
                return (BlankSuppress)((IInt)Params.At(5554u)).Value;
            }
            set
            {
                ((IInt)Params.At(5554u)).Value = (int)value;
            }
        }

        public virtual PhraseBoundaries ParamBoundaries
        {
            get
            {
                return (PhraseBoundaries)((IInt)Params.At(5558u)).Value;
            }
            set
            {
                ((IInt)Params.At(5558u)).Value = (int)value;
            }
        }

        /// <summary>
        /// Key 5324 here, while RegularExpressionFieldImpl stores its occurrences setting under
        /// 5210, so the two fields do not share this entry.
        /// </summary>
        public virtual PhraseFieldOccurrences ParamOccurrences
        {
            get
            {
                return (PhraseFieldOccurrences)((IInt)Params.At(5324u)).Value;
            }
            set
            {
                ((IInt)Params.At(5324u)).Value = (int)value;
            }
        }

        /// <summary>
        /// Builds flags from the pair vector keyed 5561, starting from None. Each true pair with Id
        /// 21470, 21471 or 21472 ORs in Line, Paragraph or Column. Pairs with other ids or false
        /// values add nothing. For example, (21470,true), (21471,false), (21472,true) give Line |
        /// Column.
        /// </summary>
        public virtual PhraseFieldScope ParamScope
        {
            get
            {
                PhraseFieldScope phraseFieldScope = PhraseFieldScope.None;
                System.Collections.IEnumerator enumerator = ((IBools)Params.At(5561u)).Value.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        BoolPair boolPair = (BoolPair)enumerator.Current;
                        switch (boolPair.Id)
                        {
                            case 21470u:
                                if (boolPair.Value)
                                {
                                    phraseFieldScope |= PhraseFieldScope.Line;
                                }
                                break;
                            case 21471u:
                                if (boolPair.Value)
                                {
                                    phraseFieldScope |= PhraseFieldScope.Paragraph;
                                }
                                break;
                            case 21472u:
                                if (boolPair.Value)
                                {
                                    phraseFieldScope |= PhraseFieldScope.Column;
                                }
                                break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
                return phraseFieldScope;
            }
            // Changes only pairs already in the vector; an absent id is not added, so that flag
            // has no stored effect. Each known id takes one bit of the argument's integer value:
            // bit 0 for 21470, bit 1 for 21471 and bit 2 for 21472. For an argument whose integer
            // is 5 (binary 101), 21470 becomes true, 21471 false and 21472 true.
            set
            {
                IBoolVector scopes = ((IBools)Params.At(5561u)).Value;
                System.Collections.IEnumerator enumerator = scopes.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        BoolPair boolPair = (BoolPair)enumerator.Current;
                        switch (boolPair.Id)
                        {
                            case 21470u:
                                // Narrowing to byte keeps the low eight bits, so bit 0 matches
                                // what the int form below would give.
                                scopes.change(boolPair.Id, ((uint)(byte)value & 1u) != 0);
                                break;
                            case 21471u:
                                scopes.change(boolPair.Id, ((uint)(int)value >> 1 & 1u) != 0);
                                break;
                            case 21472u:
                                scopes.change(boolPair.Id, ((uint)(int)value >> 2 & 1u) != 0);
                                break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
            }
        }

        /// <summary>
        /// Key 5205 is shared with RegularExpressionFieldImpl.ParamReferenceMarkPosition.
        /// </summary>
        public virtual System.Drawing.Point ParamReferenceMarkPosition
        {
            get
            {
                return ((IPoint)Params.At(5205u)).Value;
            }
            set
            {
                ((IPoint)Params.At(5205u)).Value = value;
            }
        }

        /// <summary>
        /// Key 5801, also used by RegularExpressionFieldImpl.DbParams; the child must implement
        /// IDbParams or the cast throws.
        /// </summary>
        public virtual IDbParams DbParams => (IDbParams)Children.At(5801u);
    }

    /// <summary>
    /// A standalone node holding only a phrase list and phrase file, under the same keys and with
    /// the same copy-out and clear-and-rebuild behaviour as PhraseFieldImpl.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class PhraseSetImpl : NodeImpl, IPhraseSet
    {
        public virtual string[] ParamPhraseList
        {
            get
            {
                IStringVector phrases = ((IStrings)Params.At(5551u)).Value;
                int index = 0;
                string[] array = new string[checked((int)phrases.Count)];
                System.Collections.IEnumerator enumerator = phrases.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string s = (string)enumerator.Current;
                        array[index] = s;
                        index = checked(index + 1);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
                return array;
            }
            set
            {
                IStringVector phrases = ((IStrings)Params.At(5551u)).Value;
                phrases.clear();
                int index = 0;
                if (checked(0 < value.Length))
                {
                    do
                    {
                        phrases.add(value[index]);
                        index = checked(index + 1);
                    }
                    while (checked(index < value.Length));
                }
            }
        }

        public virtual string ParamPhraseFile
        {
            get
            {
                return ((IFile)Params.At(5552u)).Value;
            }
            set
            {
                ((IFile)Params.At(5552u)).Value = value;
            }
        }
    }

    /// <summary>
    /// Adds the integer settings keyed 5575 and 5574 to the full PhraseFieldImpl surface, including
    /// its scope flags and DbParams child.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class PhraseSetFieldImpl : PhraseFieldImpl, IPhraseSetField
    {
        public virtual int ParamMatchWidth
        {
            get
            {
                return ((IInt)Params.At(5575u)).Value;
            }
            set
            {
                ((IInt)Params.At(5575u)).Value = value;
            }
        }

        public virtual int ParamMatchHeight
        {
            get
            {
                return ((IInt)Params.At(5574u)).Value;
            }
            set
            {
                ((IInt)Params.At(5574u)).Value = value;
            }
        }
    }

    /// <summary>
    /// A read field driven by an expression string, with an exclusion expression, an output format,
    /// a value box and a dictionary collector child. Its keyword settings, scope and value box,
    /// throw on unknown stored text when read. When written with an enum value the setter has no
    /// case for, they keep their old text.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class RegularExpressionFieldImpl : ReadFieldImpl, IRegularExpressionField
    {
        /// <summary>
        /// Stored as an int and cast back without a range check, so an integer matching no member
        /// is returned as is.
        /// </summary>
        public virtual PhraseFieldOccurrences ParamOccurrences
        {
            get
            {
                return (PhraseFieldOccurrences)((IInt)Params.At(5210u)).Value;
            }
            set
            {
                ((IInt)Params.At(5210u)).Value = (int)value;
            }
        }

        /// <summary>
        /// The expression text is passed through unchanged; nothing here parses or validates it.
        /// </summary>
        public virtual string ParamExpression
        {
            get
            {
                return ((IString)Params.At(5341u)).Value;
            }
            set
            {
                ((IString)Params.At(5341u)).Value = value;
            }
        }

        public virtual RegularExpressionScope ParamScope
        {
            get
            {
                // Keywords match case-sensitively, so "wordBit" needs its capital B, and "wordbit"
                // would reach the throw.
                string value = ((IString)Params.At(5342u)).Value;
                if (value == "phrase")
                {
                    return RegularExpressionScope.Phrase;
                }
                if (value == "line")
                {
                    return RegularExpressionScope.Line;
                }
                if (value == "document")
                {
                    return RegularExpressionScope.Document;
                }
                if (value == "word")
                {
                    return RegularExpressionScope.Word;
                }
                if (value == "wordBit")
                {
                    return RegularExpressionScope.WordBit;
                }
                throw new Exception("Unknown scope");
            }
            set
            {
                IString val = (IString)Params.At(5342u);
                // Each case writes the exact keyword the getter tests for, so a write followed by
                // a read returns the same member.
                switch (value)
                {
                    case RegularExpressionScope.Phrase:
                        val.Value = "phrase";
                        break;
                    case RegularExpressionScope.Line:
                        val.Value = "line";
                        break;
                    case RegularExpressionScope.Document:
                        val.Value = "document";
                        break;
                    case RegularExpressionScope.Word:
                        val.Value = "word";
                        break;
                    case RegularExpressionScope.WordBit:
                        val.Value = "wordBit";
                        break;
                }
            }
        }

        public virtual string ParamExclusionExpression
        {
            get
            {
                return ((IString)Params.At(5349u)).Value;
            }
            set
            {
                ((IString)Params.At(5349u)).Value = value;
            }
        }

        public virtual string ParamOutputFormat
        {
            get
            {
                return ((IString)Params.At(5343u)).Value;
            }
            set
            {
                ((IString)Params.At(5343u)).Value = value;
            }
        }

        public virtual RegularExpressionBlankInterpretation ParamBlankInterpretation
        {
            get
            {
                return (RegularExpressionBlankInterpretation)((IInt)Params.At(5344u)).Value;
            }
            set
            {
                ((IInt)Params.At(5344u)).Value = (int)value;
            }
        }

        public virtual RegularExpressionValueBox ParamValueBox
        {
            get
            {
                // Only "value" and "rawvalue" are recognised; the RawValue keyword is all
                // lowercase, unlike "wordBit" in ParamScope.
                string value = ((IString)Params.At(5354u)).Value;
                if (value == "value")
                {
                    return RegularExpressionValueBox.Value;
                }
                if (value == "rawvalue")
                {
                    return RegularExpressionValueBox.RawValue;
                }
                throw new Exception("Unknown value box");
            }
            set
            {
                IString val = (IString)Params.At(5354u);
                switch (value)
                {
                    case RegularExpressionValueBox.Value:
                        val.Value = "value";
                        break;
                    case RegularExpressionValueBox.RawValue:
                        val.Value = "rawvalue";
                        break;
                }
            }
        }

        public virtual bool ParamMagic
        {
            // The U1 attributes fix the bool's interop form as a single byte; the value goes
            // straight to and from the IBool entry.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(5345u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(5345u)).Value = value;
            }
        }

        public virtual bool ParamIgnoreOcrAlternatives
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return ((IBool)Params.At(5351u)).Value;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ((IBool)Params.At(5351u)).Value = value;
            }
        }

        /// <summary>
        /// The child keyed 5346, cast to IDictionaryCollector; that type adds no members to
        /// NodeImpl.
        /// </summary>
        public virtual IDictionaryCollector Dictionaries => (IDictionaryCollector)Children.At(5346u);

        public virtual System.Drawing.Point ParamReferenceMarkPosition
        {
            get
            {
                return ((IPoint)Params.At(5205u)).Value;
            }
            set
            {
                ((IPoint)Params.At(5205u)).Value = value;
            }
        }

        /// <summary>
        /// Same key and child type as PhraseFieldImpl.DbParams.
        /// </summary>
        public virtual IDbParams DbParams => (IDbParams)Children.At(5801u);
    }
}
