/*
 * Holds one cluster center: its sample, class, resource and member list, and whether the sample
 * already existed. Centers sort largest cluster first, ties broken by name.
 */
using System;
using System.Collections.Generic;
using DrabeTix.Act.Design.Training;
namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class Center : IComparable<Center>
    {
        public bool AlreadyExisting { get; private set; }
        public string Name { get; private set; }
        public string Class { get; private set; }
        public List<Member> Members { get; private set; }
        public int SampleId { get; private set; }
        public ActResource ActResource { get; private set; }
        public bool UseCenter { get; set; }

        /// <summary>
        /// A center that is not already existing counts itself: 3 members give size 4, or 3 when
        /// AlreadyExisting is true.
        /// </summary>
        public int ClusterSize
        {
            get
            {
                if (AlreadyExisting)
                    return Members.Count;
                return Members.Count + 1;
            }
        }

        public string FileName
        {
            get
            {
                // Only training-document resources carry a file name; any other resource gives an
                // empty string.
                if (ActResource is ActTrainDocumentResource)
                    return ((ActTrainDocumentResource) ActResource).FileName;
                return string.Empty;
            }
        }

        public Center(string name, string className, int sampleId, bool alreadyExisting, ActResource actResource)
        {
            Name = name;
            Class = className;
            SampleId = sampleId;
            AlreadyExisting = alreadyExisting;
            ActResource = actResource;
            Members = new List<Member>();
        }

        public int CompareTo(Center other)
        {
            // Comparing other against this sorts by descending size, for example 5 before 2.
            var cmp = other.ClusterSize.CompareTo(ClusterSize);
            if (cmp == 0)
                cmp = Name.CompareTo(other.Name);
            return cmp;
        }

        public override string ToString()
        {
            return String.Format("{0} (class '{1}', cluster size {2})", Name, Class, ClusterSize);
        }
    }
}
