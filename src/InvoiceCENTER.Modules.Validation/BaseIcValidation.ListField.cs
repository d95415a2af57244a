// setFirstItemOfListfield stands in no folder; written from its callers, the module's field checks:
// a header field (the order number or the delivery note) whose value is Ok heads the list field it
// belongs to (ListFieldListeR: header field to list field).
using System;
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Data.Xml;

namespace InvoiceCENTER.Modules.Validation
{
    public partial class BaseIcValidation
    {
        /// <summary>
        /// Puts the header field's value first in its list field's comma-separated values, once.
        /// </summary>
        protected void setFirstItemOfListfield(IField field)
        {
            string listName;
            if (string.IsNullOrEmpty(field.Value) || !ListFieldListeR.TryGetValue(field.Name, out listName) || string.IsNullOrEmpty(listName))
            {
                return;
            }
            IField list = ((Field)field).ParentDocument.Fields[listName];
            if (list == null)
            {
                return;
            }
            List<string> items = (list.Value ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim()).Where(i => i != field.Value).ToList();
            items.Insert(0, field.Value);
            list.Value = string.Join(",", items);
        }
    }
}
