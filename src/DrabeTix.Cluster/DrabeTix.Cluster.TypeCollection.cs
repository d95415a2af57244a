/*
 * Keeps a list that holds only System.Type values. Its typed Add, Insert, Remove, IndexOf,
 * Contains and indexer all go straight to InnerList, which skips CollectionBase's OnValidate and
 * OnInsert hooks. Removing a type that is not in the list does nothing.
 */
namespace DrabeTix.Cluster
{
  using System;
  using System.Collections;

  public class TypeCollection : CollectionBase {
    public bool Contains(Type value) {
      return InnerList.Contains(value);
    }

    public int Add(Type value) {
      return InnerList.Add(value);
    }

    public void Remove(Type value) {
      InnerList.Remove(value);
    }

    public int IndexOf(Type value) {
      return InnerList.IndexOf(value);
    }

    public Type this[int index] {
      set { InnerList[index] = value; }
      get { return (Type)InnerList[index]; }
    }

    public void Insert(int index, Type value) {
      InnerList.Insert(index, value);
    }
  }
}
