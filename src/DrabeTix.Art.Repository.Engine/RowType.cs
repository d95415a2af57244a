/*
 * Row kinds that decide which table rows become repository fields.
 */
namespace DrabeTix.Art.Repository.Engine {
  public enum RowType {
    Sample = 0,
    Verified = 1,
    Normal = 2
  }
}
