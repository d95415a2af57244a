/*
 * Carries an array of result fields in an XmlSerializableBase subclass.
 */
using DrabeTix.Runtime.Link;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
   public class ActivityResults : XmlSerializableBase
   {
      /// <summary>
      /// Null until assigned, since the constructor leaves it unset.
      /// </summary>
      public ResultField[] Fields;

      public ActivityResults()
      { }
   }
}
