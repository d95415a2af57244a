// Resource1 stands in no folder; written from its callers (the sign flag field and cell): the texts
// of a debit and a credit item.
namespace Lorvidex.Data.Properties
{
    using System.Globalization;

    internal static class Resource1
    {
        internal static CultureInfo Culture { get; set; }

        internal static string CreditValue { get { return "Credit"; } }

        internal static string DebitValue { get { return "Debit"; } }
    }
}
