using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    /// <summary>
    /// Dictionary node with an inline word list (5611) and a word file path (5612).
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DictionaryImpl : NodeImpl, IDictionary
    {
        public virtual string[] ParamWordList
        {
            get
            {
                // Copies the kernel vector into a new array, so editing the returned array does
                // not change the kernel list; assign the property to write back.
                IStringVector value = ((IStrings)Params.At(5611u)).Value;
                int num = 0;
                // checked makes a count that does not fit an int throw OverflowException instead
                // of wrapping.
                string[] array = new string[checked((int)value.Count)];
                System.Collections.IEnumerator enumerator = value.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        string s = (string)enumerator.Current;
                        array[num] = s;
                        num = checked(num + 1);
                    }
                }
                finally
                {
                    // Disposes the enumerator if it is disposable, even when copying throws.
                    IDisposable disposable = enumerator as IDisposable;
                    disposable?.Dispose();
                }
                return array;
            }
            set
            {
                IStringVector value2 = ((IStrings)Params.At(5611u)).Value;
                // Clearing first makes the setter replace the whole list, and an empty array
                // leaves it empty. A null array throws only after the clear has already run.
                value2.clear();
                int num = 0;
                if (checked(0 < value.Length))
                {
                    do
                    {
                        value2.add(value[num]);
                        num = checked(num + 1);
                    }
                    while (checked(num < value.Length));
                }
            }
        }

        public virtual string ParamWordFile
        {
            get
            {
                return ((IPath)Params.At(5612u)).Value;
            }
            set
            {
                ((IPath)Params.At(5612u)).Value = value;
            }
        }
    }
    /// <summary>
    /// Declares no members; a typed handle for the node that collects dictionaries.
    /// </summary>
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DictionaryCollectorImpl : NodeImpl, IDictionaryCollector
    {
    }
}
