/*
 * Describes one training document: its id, name, category and classification input, plus an active
 * flag that defaults to true.
 */
using System;

namespace DrabeTix.Act.Core
{
	/// <summary>
	/// Summary description for DocumentReference.
	/// </summary>
	[Serializable]
	public class DocumentReference 
	{
		int id;
		string name;
		string categoryName;
		string content;
		int ocrQuality;
		int categoryId;
		
		public int ID{
			get{
				return id;
			}
			set{
				id = value;
			}
		}
		
		public string Name{
			get{
				return name;
			}
			set{
				name = value;
			}
		}
		
		public string CategoryName{
			get{
				return categoryName;
			}
			set{
				categoryName = value;
			}
		}
		
		/// <summary>
		/// The input is stored as its content and OCR quality, so the getter builds a new
		/// ClassificationInput each time, and changing the returned object does not change this
		/// reference.
		/// </summary>
		public ClassificationInput ClassificationInput{
			get{
				return new ClassificationInput(content, ocrQuality);
			}
			set{
				content = value.Content;
				ocrQuality = value.OcrQuality;
			}
		}
		
		public bool IsActive{
			get{
				return isActive;
			}
			set{
				isActive = value;
			}
		}
		
		public int CategoryId{
			get{
				return categoryId;
			}
			set{
				categoryId = value;
			}
		}
		bool isActive = true;
	} // end DocumentReference
	
}
