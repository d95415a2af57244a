using System;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Statistics
{
   /// <summary>
   /// Create a com interface to the statistics dll
   /// </summary>
   [Guid("3948d0a0-08e2-4efe-ab3c-6c0dfb858013")]
   [ComVisible(true)]
   public class ComStatistics : IComStatistics
   {
      #region IComStatistics Member

      /// <summary>
      /// Given the persistentstock it return a IStatistics interface
      /// </summary>
      /// <param name="persistentStock">the persisten stock</param>
      /// <param name="sLogPath">filepath where you log</param>
      /// <returns>a new IStatistics interface referring to the persistentstock</returns>
      public IStatistics CreateStatistics(PersistentStock persistentStock, string sLogPath)
      {
         // Each call builds a separate Statistics that subscribes to the stock's page events and
         // starts its own session element and autosave timer.
         return new Statistics(persistentStock, sLogPath);
      }
      #endregion
   }
}
