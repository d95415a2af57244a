/*
 * Holds one training sample, an ACT operator with a classification input and recognized and
 * validated class strings, all fixed at construction, so Learn can pass them to the operator
 * unchanged later.
 */
using DrabeTix.Act.Core;

namespace Bob
{
	public class ItemQualifierLearnInput
	{
		public ItemQualifierLearnInput( ZENRATOR_ACT_Op act, ClassificationInput itemText, string classRec, string classVal )
		{
			Act = act;
			ItemText = itemText;
			ClassRec = classRec;
			ClassVal = classVal;
		}

		public ZENRATOR_ACT_Op Act
		{
			get;
			private set;
		}

		public ClassificationInput ItemText
		{
			get;
			private set;
		}

		public string ClassRec
		{
			get;
			private set;
		}

		public string ClassVal
		{
			get;
			private set;
		}

		public void Learn()
		{
			Act.Learn( ItemText, ClassRec, ClassVal );
		}
	}
}
