/*
 * Treats two BobResult values as equal when EntityExtractorFunction.GetEntityId gives equal ids,
 * and hashes that same id so equal results share a hash; a non-null argument that is not a
 * BobStringSetResult throws InvalidCastException.
 */
using FENVABEX;
using DalmeVia.Common;
using System.Collections.Generic;
using System.Collections;
using DrabeTix.Data.Xml;

namespace Bob {
  public class BobStringSetResultComparerById : IEqualityComparer<BobResult> {
    public bool Equals(BobResult a, BobResult b) {
      return EntityExtractorFunction.GetEntityId((BobStringSetResult)a) == EntityExtractorFunction.GetEntityId((BobStringSetResult)b);
    }
    public int GetHashCode(BobResult a) {
      return EntityExtractorFunction.GetEntityId((BobStringSetResult)a).GetHashCode();
    }
  }
}
