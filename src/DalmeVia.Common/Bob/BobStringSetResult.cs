/*
 * Represents one recognition result made of several named string components, each with its own
 * value, zone, page and confidence. Constructors either lay out empty components from a list of
 * names and fill them by name through SetComponent, or take components wholesale from given
 * strings, a serialized result or a datapool field's children. Lookups match on Name, ToDataPool
 * turns the set into one parent field with a child per component, and Equals compares component
 * values loosely by name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System.Xml.Serialization;

namespace Bob
{
    /// <summary>
    /// Combines results for several Strings
    /// </summary>
    public class BobStringSetResult : BobResult
    {
        public BobStringSetResult()
        {
        }

        /// <summary>
        /// Create and set all Components' Name
        /// </summary>
        /// <param name="components"></param>
        public BobStringSetResult(string[] components)
            : this("", components)
        {
        }

        public BobStringSetResult(string name)
            : this(name, new string[0])
        {
        }

        /// <summary>
        /// Create and set all Components' Name
        /// </summary>
        /// <param name="components"></param>
        public BobStringSetResult(string name, string[] components)
            : base(name)
        {
            // Components start as one empty BobStringResult per name, in the given order;
            // duplicate names give duplicate slots, but only the first is ever found by
            // SetComponent or GetComponent.
            InitEmptyComponents(components);
        }
        public BobStringSetResult(string name, BobStringResult[] strings)
            : base(name)
        {
            Components = strings;
        }
        public BobStringSetResult(string name, BobResult baseResult, BobStringResult[] strings)
            :base (name)
        {
            PageNumber = baseResult.PageNumber;
            Zone = baseResult.Zone;
            Components = strings;
        }
        /// <summary>
        /// ShouldSerializeConfidence has a private setter, so this constructor and Copy are where
        /// it gets set.
        /// </summary>
        public BobStringSetResult(string name, BobStringResult[] strings, int confidence, bool shouldSerializeConf = false)
            : base(name)
        {
            Components = strings;
            Confidence = confidence;
            ShouldSerializeConfidence = shouldSerializeConf;
        }

        /// <summary>
        /// Create and set al components as specified in components. Set Values from strings.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="strings"></param>
        /// <param name="components"></param>
        public BobStringSetResult(string name, BobStringResult[] strings, string[] components)
            : base(name)
        {
            // The layout comes from components, so an entry in strings whose name is not listed is
            // dropped, and listed names with no match stay empty.
            InitEmptyComponents(components);
            foreach (BobStringResult bs in strings)
            {
                SetComponent(bs);
            }
        }

        /// Create from Serialized object
        public BobStringSetResult(StringSetSerializationResult result)
            : base(result)
        {
            // Unlike the overload below, this keeps every serialized component in its serialized
            // order, copying each component's confidence as well as the set's.
            Components = new BobStringResult[result.Components.Length];
            for (int i = 0; i < Components.Length; i++)
            {
                Components[i] = new BobStringResult(result.Components[i]) { Confidence = result.Components[i].confidence };
            }
            Confidence = result.confidence;
        }
        public BobStringSetResult(StringSetSerializationResult result, string[] components) : base(result)
        {
            // Names fix the layout first; each serialized component then replaces the slot of the
            // same name, so components with unlisted names are dropped.
            InitEmptyComponents(components);
            foreach (var bs in result.Components)
            {
                var BobStringResult = new BobStringResult(bs);
                SetComponent(BobStringResult);
            }
        }

        /// <summary>
        ///  Create via datapool. Components need to correspond to fields in node
        /// </summary>
        /// <param name="datapoolfield"></param>
        public BobStringSetResult(IField datapoolfield, bool includeConfidence)
            : base(datapoolfield)
        {
            // One component per child field, in the children's order; names come from the
            // children, not from any fixed list.
            this.Components = new BobStringResult[datapoolfield.Fields.Count];
            for (int i = 0; i < this.Components.Length; i++)
            {
                var bsr = new BobStringResult(datapoolfield.Fields[i]);
                this.Components[i] = bsr;

                if (includeConfidence)
                {
                    // Each pass overwrites Confidence, so the set ends with the last child's
                    // confidence, e.g. children at 80 and 60 give 60; with no children it is left
                    // as the base constructor set it.
                    this.Confidence = datapoolfield.Fields[i].Confidence;
                }
            }
        }
        
        /// <summary>
        /// Access components
        /// </summary>
        public BobStringResult[] Components {get; set;}

        /// <summary>
        /// Replace Component by given component (same name)
        /// </summary>
        public virtual void SetComponent(BobStringResult component)
        {
            // Linear search by Name; only the first matching slot is replaced, and a component
            // whose name has no slot is ignored without error.
            for (int i = 0; i < Components.Length; i++)
            {
                if (Components[i].Name == component.Name)
                {
                    Components[i] = component;
                    return;
                }
            }
        }

        public BobStringResult GetComponent(string componentName)
        {
            // Returns null when no component has that name.
            return Components.FirstOrDefault(c => c.Name == componentName);
        }

        /// <summary>
        /// Create components from given list of names
        /// </summary>
        private void InitEmptyComponents(string[] names)
        {
            Components = new BobStringResult[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                Components[i] = new BobStringResult(names[i]);
            }
        }

        public BobStringSetResult Copy(){
            // Each component is rebuilt as a new BobStringResult, so replacing values on the
            // copy's components leaves this set's untouched; the result is always a plain
            // BobStringSetResult, even when called on a QR-code subclass.
            var newComps = new BobStringResult[Components.Count()];
            for(int i = 0; i <Components.Count(); i++){
                var bs = Components[i];
                var newComp = new BobStringResult(bs.Name, bs.Value, bs.PageNumber, bs.Zone, bs.Confidence, bs.OcrQuality, bs.State);
                newComp.RawResult = bs.RawResult;
                newComp.RawResultUncut = bs.RawResultUncut;
                newComps[i] = newComp;
            }
            var result = new BobStringSetResult(this.Name, newComps){Confidence = this.Confidence, ShouldSerializeConfidence = true};
            return result;
        }

        [XmlIgnore]
        public bool ShouldSerializeConfidence { get; private set; }

        /// <summary>
        /// Convert results to a datapool list of fields.
        /// </summary>
        public override IEnumerable<Field> ToDataPool(Document doc)
        {
            var result = new List<Field>();
            var field = new Field(doc.OwnerDataPool, Name, this.ToString(), Zone, DataState.Manual) { Zone = Zone, Confidence = Confidence };
            // A source is attached only when PageNumber indexes an existing page in doc.Sources,
            // so -1 or an out-of-range page yields a field without a source.
            if (PageNumber >= 0 && PageNumber < doc.Sources.Count)
            {
                field.Sources.Add((Source)doc.Sources[PageNumber].Clone());
            }
            field.Annotations.Add(new Annotation(doc.OwnerDataPool, BobResult.RawValueAnnotation, RawResult));

            // Child fields are all-or-nothing: if every component value is empty, the parent
            // carries no children; if even one is filled, every component, empty ones included,
            // becomes a child.
            if (Components.Any(x => x.Value.Length > 0))
            {
                foreach (var bsr in Components)
                {
                    var f = new Field(doc.OwnerDataPool, bsr.Name, bsr.Value, bsr.Zone, DataState.Manual) { Confidence = bsr.Confidence };
                    if (bsr.PageNumber >= 0 && bsr.PageNumber < doc.Sources.Count)
                    {
                        f.Sources.Add((Source)doc.Sources[bsr.PageNumber].Clone());
                    }
                    field.Fields.Add(f);
                }
            }

            result.Add(field);

            return result;
        }

        public override SerializationResult ToSerializationResult()
        {
            return new StringSetSerializationResult(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Sets with different component counts are never equal, even if their extra components
            // are empty.
            if (obj is BobStringSetResult other
                && Components.Length == other.Components.Length)
            {
                // Names from both sides are combined so a component present in only one set is
                // compared against an empty value.
                var names = Components.Select(x => x.Name).ToList();
                names.AddRange(other.Components.Select(x => x.Name).ToList());
                foreach (var name in names.Distinct())
                {
                    var thisComp = Components.Where(x => x.Name == name).FirstOrDefault();
                    var otherComp = other.Components.Where(x => x.Name == name).FirstOrDefault();
                    var thisVal = (thisComp == null || thisComp.Value == null) ? "" : thisComp.Value;
                    var otherVal = (otherComp == null || otherComp.Value == null) ? "" : otherComp.Value;
                    //removes empty chars: blank, '.', ',', ''', ':' and "-"
                    var stripper = new System.Text.RegularExpressions.Regex(@"[ .,':-]+");
                    // Comparison ignores case and these separator characters, e.g. "ab 12.345-6"
                    // and "AB123456" both become "AB123456" and match.
                    thisVal = stripper.Replace(thisVal,string.Empty).ToUpper();
                    otherVal = stripper.Replace(otherVal, string.Empty).ToUpper();
                    if (thisVal != otherVal)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        public void PrintDiag(ITrace trace, string headerString)
        {
            if (!trace.IsFinestEnabled) return;
            trace.WriteFinest(headerString);
            // SingleOrDefault throws if more than one component is named ID; with none it prints
            // an empty ID.
            trace.WriteFinest(string.Format("ID={0}", Components.SingleOrDefault(x => x.Name == "ID")?.Value));
            foreach (BobStringResult component in Components.OrderBy(x => x.Name))
            {
                // Components without a zone are not printed.
                if (component.Zone != System.Drawing.Rectangle.Empty)
                {
                    // Arguments are placed by index, so the zone prints as X, Y, Height, Width.
                    trace.WriteFinest(string.Format("{0,-20}: Page={7}, Zone={2,5},{3,5},{4,5},{5,5}, Value={1}, RawValue={6}",
                        component.Name,
                        component.Value,
                        component.Zone.X,
                        component.Zone.Y,
                        component.Zone.Height,
                        component.Zone.Width,
                        component.RawResult != null ? component.RawResult : "",
                        component.PageNumber));
                }
            }
        }
    }
}
