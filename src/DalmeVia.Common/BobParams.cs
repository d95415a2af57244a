/*
 * A Practice of group "BOB" whose page selection lives in a UsedPages object. For XML
 * serialization that selection is exposed as two integers, and setting either one rebuilds the
 * object.
 */
using ProjectBaseIEE;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    public class BobParams : Practice
    {
        public BobParams() : base()
        {
            Group = "BOB";
            Learning = true;
            UseART = false;
            // Starts with all pages selected: both counts are int.MaxValue.
            UsedPages = new UsedPages(int.MaxValue, int.MaxValue, false);
        }
        public BobParams(string name, string id) : this()
        {
            Name = name;
            Id = id;
        }
        public virtual void CheckParameters()
        {
        }

        /// <summary>
        /// Excluded from XML, so after deserialization Learning keeps the true set by the
        /// constructor.
        /// </summary>
        [XmlIgnore]
        public bool Learning { get; set; }

        [XmlIgnore]
        public UsedPages UsedPages { get; set; }

        /// <summary>
        /// Each setter builds a new, normalized UsedPages that keeps the other count and resets
        /// StartFromEnd to false. With NumLastPages at 0, setting NumFirstPages to 0 gives
        /// int.MaxValue for both.
        /// </summary>
        public int NumFirstPages { get => UsedPages.NumFirstPages; 
            set{
                UsedPages = new UsedPages(value, UsedPages.NumLastPages, false);
            }
        }
        public int NumLastPages { get => UsedPages.NumLastPages;
            set
            {
                UsedPages = new UsedPages(UsedPages.NumFirstPages, value, false);
            }
        }
    }
}
