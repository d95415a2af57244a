/*
 * Keeps a frequency table of barcode type names under the single "global" relation and answers
 * with the most often learned name. The table is stored as one string: an integer version, the
 * version separator, then entries joined by the big separator, each entry a name and its counter
 * joined by the small separator. Learn reads the stored string, strips the version, parses,
 * updates and re-sorts the entries, then writes them back with the current version prefixed; Usage
 * only reads. Counters stay bounded because every entry is halved once the entry just learned
 * passes 100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrabeTix.Diagnostics.Tracing;
using System.Reflection;
using System.Globalization;

namespace Bob
{
    public class ZENRATOR_Barcode_Op : ContSelfAdapt.ZENRATOR_Instance
    {
        #region private fields
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        #endregion


        #region constants
        /// <summary>
        /// The model always lives under this one relation, so all layouts share a single barcode
        /// table.
        /// </summary>
        private static readonly string globalName = "global";
        private static readonly char modelVersionSeparator = '■';
        private static readonly char SeparatorBig = '◆';           // topmost separator for data
        private static readonly char SeparatorSmall = '●'; // separator for information on one barcode type
        private static readonly int currentModelVersion = 1;
        #endregion


        #region classes and methods
        public ZENRATOR_Barcode_Op(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Returns the stored table without its version prefix. A missing model becomes an empty
        /// string, and a string without exactly one version separator is returned whole, so an
        /// unversioned table still parses.
        /// </summary>
        private string GetModel()
        {
            string model = GetCharModel(globalName);
            if (model == null)
                model = "";
            trace.WriteFinest("Read barcode model: '" + model + "'");

            string[] versionSplit = model.Split(new char[] { modelVersionSeparator });
            if (versionSplit.Length == 2)
            {
                int version = Int32.Parse(versionSplit[0], CultureInfo.InvariantCulture);
                model = versionSplit[1];
            }
            return model;
        }

        public void Learn(string typeVal)
        {
            string model = GetModel();
            model = UpdateModel(model, typeVal);
            // The prefix is added only after UpdateModel, so the stored form looks like
            // "1■A●3◆B●1" while every parsing step works on the part after the version separator.
            model = currentModelVersion.ToString(CultureInfo.InvariantCulture) + modelVersionSeparator + model;
            trace.WriteFinest("Write barcode model: '" + model + "'");
            SetCharModel(model, globalName);
        }

        /// <summary>
        /// ReadModel returns entries sorted by descending counter, so element 0 is the most
        /// frequently learned name; with no model or no entries the result is null.
        /// </summary>
        public string Usage()
        {
            string model = GetModel();
            if (model.Length > 0)
            {
                BarcodeType[] types = ReadModel(model);
                if (types.Any())
                    return types[0].Name;
            }

            return null;
        }

        private string UpdateModel(string model, string typeVal)
        {
            // read the old model
            List<BarcodeType> types = ReadModel(model).ToList();
            // look for the given type among the model's types
            BarcodeType type = types.SingleOrDefault(x => x.Name == typeVal);
            // Names stay unique because an entry is added only when no existing entry matches, and
            // a new name starts at counter 1.
            if (type == null)
            {
                // no such type in the model: add a new type
                type = new BarcodeType(typeVal);
                types.Add(type);
            }
            else
            {
                // increment the counter for the given type
                type.Increment();
                // Example: A at 100 is learned again and becomes 101, so A:101, B:3, C:1 turn into
                // A:50, B:1, and C is dropped.
                if (type.Counter > 100)
                {
                    // halve all values
                    types = HalfAllValues(types);
                }
            }
            // sort by counter values
            types.Sort(new BarcodeTypeComparer());
            return WriteModel(types.ToArray());
        }

        /// <summary>
        /// Each counter is halved in place by integer division, and entries that fall to 0 (those
        /// at 1) are removed, which lets rarely seen types age out of the table.
        /// </summary>
        private List<BarcodeType> HalfAllValues(List<BarcodeType> types)
        {
            foreach (BarcodeType t in types)
                t.HalfCounter();
            return types.Where(x => x.Counter > 0).ToList();
        }

        /// <summary>
        /// Empty segments are skipped, so an empty model yields an empty array; a segment whose
        /// counter is not an integer makes Deserialize throw.
        /// </summary>
        private BarcodeType[] ReadModel(string model)
        {
            // split the model by type data
            string[] typeStrings = model.Split(SeparatorBig);
            List<BarcodeType> types = new List<BarcodeType>();
            foreach (string s in typeStrings)
                if (!string.IsNullOrEmpty(s))
                    types.Add(BarcodeType.Deserialize(s));
            // sort by counter values
            types.Sort(new BarcodeTypeComparer());
            return types.ToArray();
        }

        /// <summary>
        /// Separators go only between entries, so no leading or trailing big separator is written
        /// and ReadModel gets no empty segments back.
        /// </summary>
        private string WriteModel(BarcodeType[] types)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < types.Length; i++)
            {
                if (i > 0)
                    sb.Append(SeparatorBig);
                sb.Append(types[i].WriteModel());
            }

            return sb.ToString();
        }

        class BarcodeType
        {
            public string Name { get; private set; }
            public int Counter { get; private set; }

            public BarcodeType(string name)
                : this(name, 1)
            {
            }

            private BarcodeType(string name, int counter)
            {
                Name = name;
                Counter = counter;
            }

            public static BarcodeType Deserialize(string modelSegment)
            {
                // A name must not contain the small or big separator, or its segment splits
                // differently on the next read.
                string[] split = modelSegment.Split(SeparatorSmall);
                return new BarcodeType(split[0], Int32.Parse(split[1], CultureInfo.InvariantCulture));
            }

            public void HalfCounter()
            {
                // Integer division rounds down: 101 becomes 50 and 1 becomes 0.
                Counter /= 2;
            }

            public void Increment()
            {
                Counter += 1;
            }

            public string WriteModel()
            {
                return Name + SeparatorSmall + Counter.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Orders by counter descending, then by name ascending with culture-sensitive string
        /// comparison, so ties get a fixed order and the first element is the one Usage returns.
        /// </summary>
        class BarcodeTypeComparer : IComparer<BarcodeType>
        {
            public int Compare(BarcodeType a, BarcodeType b)
            {
                int res = b.Counter.CompareTo(a.Counter);
                if (res == 0)
                    res = a.Name.CompareTo(b.Name);
                return res;
            }
        }
        #endregion
    }
}
