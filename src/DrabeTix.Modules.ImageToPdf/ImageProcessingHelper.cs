using System;
using DrabeTix.Licensing.Ticket;
using DrabeTix.Diagnostics.Tracing;

using RecoStar;
using RecoStar.Runtime;
using RecoStar.Parameter.Imaging;


namespace DrabeTix.Modules.ImageToPdf
{
	/// <summary>
	/// Builds an ImageSequence2Operator chain one operator at a time and remembers the last one
	/// added so the caller can set its properties.
	/// </summary>
	class ImageProcessingHelper
	{
		/// <summary>
		/// builder object for ImageProcessing
		/// </summary>
		private RecoStar.Parameter.Imaging.ImageSequence2Operator m_ImageProcessing;

		private RecoStar.POperator m_CurrentOperator;

		public ImageProcessingHelper()
		{
			// Both imaging libraries are loaded before the operator is created from XML, since it
			// and the operators inserted later come from them.
			RecoStar.Runtime.InternalFunctions.LoadLibrary("ImageProcess2");
			RecoStar.Runtime.InternalFunctions.LoadLibrary("ImageProcess");

			m_ImageProcessing = POperator.FromString("<?xml version='1.0' encoding='ISO-8859-1'?><ImageSequence2Operator/>") as ImageSequence2Operator;
		}

		public ImageSequence2Operator  ImageProcessing
		{
			get { return m_ImageProcessing; }
		}

		public POperator CurrentOperator
		{
			get { return m_CurrentOperator; }
		}

		/// <summary>
		/// Insert an operator into the image processing structure
		/// </summary>
		/// <param name="className">class name of the object</param>
		/// <param name="destination">structure into which the object needs to be inserted</param>
		/// <returns></returns>
		public bool AddOperator(string className, string destination)
		{
			// if destination is an operator insert into operator
			// if it is a folder, insert in the folder

			if (destination.EndsWith("Sequence")) 
			{
				// Destinations ending in "Sequence" are collections inside the chain and the
				// operator is inserted there, named after its class; other destinations name a
				// member of the chain itself.
				RecoStar.PCollection coll = m_ImageProcessing.get_Member(destination) as RecoStar.PCollection;

				if (coll == null) 
				{
					TellError("Collection not found: " + destination);
					return false;
				}
				m_CurrentOperator = coll.InsertMember(className, className) as RecoStar.POperator;
			} 
			else 
			{
				m_CurrentOperator = m_ImageProcessing.InsertMember(className, destination) as RecoStar.POperator;
			}

			// On failure CurrentOperator is null, so callers must check the result before casting
			// and using it.
			if (m_CurrentOperator == null) 
			{
				TellError("Cannot create operator: " + className + " at " + destination);
				return false;
			}

			return true;
		}

		private void TellError(string message)
		{
		}
	}
}
