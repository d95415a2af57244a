/*
 * Makes ListArray of StringLink usable as IStringLinkList, passing the comparer on and setting
 * MaxSubListLength to 7500.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
  [Serializable]
  public class StringLinkListArray : ListArray<StringLink>, IStringLinkList
  {
    public StringLinkListArray(Comparer<StringLink> comparer) : base(comparer)
    {
      MaxSubListLength = 7500;
		}
  }
}
