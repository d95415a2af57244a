/*
 * Holds a category's id, name and document count, plus two tuning values, quality and trust, and
 * caches their combination as QualityFactor. Setting Quality or Trust recomputes the cache, while
 * the constructor and Reset set all three to 1.0 directly. Instances order by Name.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;

namespace DrabeTix.Act.Core {
	/// <summary>
	/// Summary description for CategoryReference.
	/// </summary>
	/// 
	[Serializable]
	public class CategoryReference : IComparable<CategoryReference> {
		private const double rangeQuality = 0.4;
		private const double maxQuality = 1.4;
		private const double trustSwitch = 0.9;

		private int documentCount;	// might change because of document removal operations
		private string name;		// full name
		private int id;
		private double quality;		// quality assigned by matchcode learn process
		private double trust;		// relative trust level assigned by user
		private double qualityFactor;	// Cached from trust and quality: qualityFactor = qq * qt

		public CategoryReference() {
			this.documentCount = 0;
			this.quality = 1.0;
			this.trust = 1.0;
			this.qualityFactor = 1.0;
		}

		public int ID {
			get {
				return id;
			}
			set {
				id = value;
			}
		}

		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		public int DocumentCount {
			get {
				return documentCount;
			}
			set {
				documentCount = value;
			}
		}

		public double Quality {
			get {
				return quality;
			}
			set {
				quality = value;
				computeQualityFactor();
			}
		}

		public double Trust {
			get {
				return trust;
			}
			set {
				trust = value;
				computeQualityFactor();
			}
		}

		public double QualityFactor {
			get {
				return qualityFactor;
			}
		}

		public void Reset() {
			quality = trust = qualityFactor = 1.0;
		}

		/// <summary>
		/// QualityFactor = (1.4 − 0.4 × quality) × a trust term. The trust term is trust itself
		/// below 0.8, 1.0 from 0.8 to 0.9, and 1 + 2 × (trust − 0.9) above; e.g. quality 0.5 and
		/// trust 0.95 give 1.2 × 1.1 = 1.32.
		/// </summary>
		public void computeQualityFactor() {
			double rangeStart = maxQuality - rangeQuality * quality;
			
			double qualityTrust;
			// below 80 percent the trust is taken as it is
			// remains constant from 80 to 90 percent
			// increases linearly above 90 percent
			if(trust<0.8){
				qualityTrust = trust;
			} else if(trust<=trustSwitch){
				qualityTrust = 1.0;
			} else {
				qualityTrust = 1.0 + 2*(trust - trustSwitch);	// The linear increasing part
			}

			qualityFactor = rangeStart * qualityTrust;
		}

		public int CompareTo(CategoryReference other) {
			return Name.CompareTo(other.Name);
		}
	}

}
