/*
 * Keeps named objects in one static store shared across the process: CreateSlot wraps a value in
 * an IcWbSlot under a name, and GetSlot returns that slot, so a slot must be created before it is
 * read.
 */
using System.Collections.Generic;
namespace InvoiceCENTER.Data
{
    public class IcWbSlot
    {
        private string name;
        private object contents;
        public IcWbSlot(string name, object contents)
        {
            this.name = name;
            this.contents = contents;
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        public object Contents
        {
            get
            {
                return contents;
            }
            set
            {
                contents = value;
            }
        }
    }
    public class IcWorkbench
    {
        static Dictionary<string, IcWbSlot> workbench = new Dictionary<string, IcWbSlot>();
        public static void CreateSlot(string name, object contents)
        {
            IcWbSlot wbe = new IcWbSlot(name, contents);
            // The indexer assignment overwrites any existing slot with the same name instead of
            // throwing.
            workbench[name] = wbe;
        }
        public static IcWbSlot GetSlot(string name)
        {
            // An unknown name throws KeyNotFoundException.
            return workbench[name];
        }


    }

}
