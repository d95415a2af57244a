using System;

namespace DrabeTix.Act.Engine
{
	/// <summary>
	/// All properties of a document class as they
	/// are relevant within a Windows DataGrid.
	/// </summary>
	public class ClassViewItem : IComparable<ClassViewItem>
	{
        private string className;
		private int sampleCount;
		private bool isTrainable;
        private bool isInClassTree;
        private string specificThresholds = "no";

        /// <summary>
        /// Initializes a new instance of <see cref="ClassViewItem"/>
        /// </summary>
        public ClassViewItem() { }

        /// <summary>
        /// Initializes a new instance of <see cref="ClassViewItem"/> with provided class.
        /// </summary>
        /// <param name="className">Name of class.</param>
        public ClassViewItem(string className)
		{
            this.className = className;
		}

		/// <summary>
		/// Indicates whether a class may be deleted.
		/// </summary>
        /// <param name="inTrainingClient">Specifies whether classifier control center (ICC) is in training mode (text).</param>
		public bool CanBeDeleted(bool inTrainingClient)
        {
			if (inTrainingClient)
			{
                return (this.sampleCount == 0) && !this.isTrainable;
			}
			else
			{
				// This relies on the exact text "no" that is set when a class has no specific
				// threshold.
				return (this.sampleCount == 0) && !this.isTrainable && (this.specificThresholds == "no") && !this.isInClassTree;
			}
        }

		/// <summary>
		/// Indicates whether previously stored classes are in the engine.
		/// Mainly used for finding outdated documents in the class management.
		/// </summary>
		public bool IsInClassTree
		{
			get { return this.isInClassTree; }
			set { this.isInClassTree = value; }
        }

		/// <summary>
		/// Name of the class.
		/// </summary>
		public string ClassName
		{
			get { return this.className; }
			set { this.className = value; }
		}

		/// <summary>
		/// Count of sample documents.
		/// </summary>
		public int SampleCount
		{
			get { return this.sampleCount; }
			set { this.sampleCount = value; }
		}
        
        /// <summary>
		/// Indicates whether this class is in classlist.
		/// </summary>
		public bool IsTrainable
		{
			get { return this.isTrainable; }
			set { this.isTrainable = value; }
		}

        /// <summary>
		/// Specific thresholds if any.
		/// </summary>
		public string SpecificThresholds
		{
			get { return this.specificThresholds; }
			set { this.specificThresholds = value; }
		}

		/// <summary>
		/// Compares this instance with a specified instance
		/// and indicates whether this instance precedes 
		/// or follows the specified instance in the sort order.
		/// </summary>
        /// <param name="other"><see cref="ClassViewItem"/> to compare with</param>
        /// <returns>value less than 0 if this instance precedes <paramref name="other"/>,
		/// 0 if this instance has the same position in the sort order as <paramref name="other"/>,
		/// value greater than 0 if this instance follows other in the sort order.</returns>
        public int CompareTo(ClassViewItem other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Sorting is by class name using the current culture. A null class name on this item
            // throws.
            return this.className.CompareTo(other.ClassName);
        }
    }
}
