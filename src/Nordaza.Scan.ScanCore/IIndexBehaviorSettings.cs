/*
 * COM-visible contract deciding whether a document's index may be changed and validating a new
 * value, which the ref parameter lets Validate rewrite.
 */
using System;
using Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	[ComVisible(true)]
	[Guid("9B9DD0F7-DDB4-417A-9AF9-63FF73D31A32")]
	public interface IIndexBehaviorSettings
	{
		bool CanModify(IDocument docIndex);
		bool Validate(ref string newValue, out string errorMessage);
	}
}
