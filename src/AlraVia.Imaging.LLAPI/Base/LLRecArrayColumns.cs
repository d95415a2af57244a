/*
 * A record-array list whose Contains and IndexOf match items with LLDictionaryBase.KeyComparer
 * instead of default equality, so lookups follow the same key rules as the dictionary types.
 */
using System;
using System.Linq;

namespace AlraVia.Imaging.LLAPI.Base
{
    [Serializable]
    public class LLRecArrayColumns : LLRecArrayList
    {
        public override bool Contains(LLValue item)
        {
            return this.Contains(item, LLDictionaryBase.KeyComparer);
        }

        public override int IndexOf(LLValue item)
        {
            var index = 0;
            foreach (var i in this)
            {
                if (LLDictionaryBase.KeyComparer.Equals(i, item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
