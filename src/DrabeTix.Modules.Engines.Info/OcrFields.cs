/*
 * Subclasses of OcrField that add no data; GetFields chooses among them by field type so callers
 * can tell field kinds apart by runtime type.
 */
using System.Collections.Generic;

namespace DrabeTix.Modules.Engines.Info {
    public class OcrInvoiceField : OcrField {
        public OcrInvoiceField() {
        }
    }

    public class OcrBarcodeField : OcrField {
        public OcrBarcodeField() {
        }
    }

    public class Ocr2dBarcodeField : OcrField {
        public Ocr2dBarcodeField() {
        }
    }
    /// <summary>
    /// A table's columns live here, not in the flat field list.
    /// </summary>
    public class OcrTable : OcrField {
        protected List<OcrField> columns = new List<OcrField>();

        public OcrTable() {

        }

        public List<OcrField> Columns {
            get { return columns; }
            set { columns = value; }
        }
    }
    public class OcrInvoiceTable : OcrTable {
        public OcrInvoiceTable() {

        }
    }

}
