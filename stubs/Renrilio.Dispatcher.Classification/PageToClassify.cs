// Stand-in for the document extraction engine's page to classify: an image and the rotations
// under which it is also tried.
using System.Collections.Generic;
using System.Drawing;
using Renrilio.Dispatcher.Runtime.Classification;

namespace Renrilio.Torravo.DocumentExtraction.Classification
{
	public class PageToClassify
	{
		public PageToClassify(ClassificationImage image, object context, List<RotateFlipType> rotateFlipTypes, bool classifyAllRotations)
		{
			Image = image;
			Context = context;
			RotateFlipTypes = rotateFlipTypes;
			ClassifyAllRotations = classifyAllRotations;
		}

		public ClassificationImage Image { get; private set; }

		public object Context { get; private set; }

		public List<RotateFlipType> RotateFlipTypes { get; private set; }

		public bool ClassifyAllRotations { get; private set; }
	}
}
