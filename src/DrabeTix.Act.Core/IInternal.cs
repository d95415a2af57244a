/*
 * Declares one hook that takes an OCR quality threshold, a class name, a quality value and a
 * result list.
 */
using System.Collections.Generic;
namespace DrabeTix.Act.Core
{
	public interface IInternal
	{
		void InsertPoorOcrQualityClass(int ocrQualityThreshold, string poorOcrQualityClassName, int ocrQuality, List<ClassificationResult> classificationResults);
	}
}
