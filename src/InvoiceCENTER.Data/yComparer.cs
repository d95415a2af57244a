using System.Collections;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Data
{
  // sorts rows by the vertical position of their first field, lowest first
  internal class yComparer : IComparer
  {
    /// <summary>
    /// Returns y minus x, so a higher Y sorts first.
    /// </summary>
    int IComparer.Compare(object x, object y)
    {
      return ((TableRow)(Field)(IcFld)y).Fields[0].Zone.Y - ((TableRow)(Field)(IcFld)x).Fields[0].Zone.Y;
    }
  }
}
