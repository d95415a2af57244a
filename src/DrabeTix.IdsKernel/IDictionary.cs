/*
 * Exposes a dictionary node's word list and word file. Each read copies the string vector into a
 * fresh array, and each write clears the vector and re-adds every element. Editing a returned
 * array changes nothing until it is assigned back. DictionaryCollectorImpl adds nothing to
 * NodeImpl.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DictionaryImpl : NodeImpl, IDictionary
    {
        public virtual string[] ParamWordList
        {
            get
            {
                IStringVector words = ((IStrings)Params.At(5611u)).Value;
                int index = 0;
                // Sized from Count before enumeration. The checked conversion throws
                // OverflowException if Count exceeds int range, and more than Count strings would
                // overrun the array.
                string[] array = new string[checked((int)words.Count)];
                System.Collections.IEnumerator enumerator = words.GetEnumerator();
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
                IStringVector words = ((IStrings)Params.At(5611u)).Value;
                // Clearing comes first, so an empty array leaves no words. A null array throws at
                // value.Length after the old words are already gone.
                words.clear();
                int index = 0;
                if (checked(0 < value.Length))
                {
                    do
                    {
                        words.add(value[index]);
                        index = checked(index + 1);
                    }
                    while (checked(index < value.Length));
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
    [PermissionSet(System.Security.Permissions.SecurityAction.Assert, Name = "FullTrust")]
    internal class DictionaryCollectorImpl : NodeImpl, IDictionaryCollector
    {
    }
}
