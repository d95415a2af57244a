/*
 * Parameters for ExtendedClassificationFunction: Init runs the ClassificationParams setup through
 * base.Init, then replaces Id and Name with this function's values.
 */
using System.Xml.Serialization;


using ContSelfAdapt;
using DalmeVia.Common;
using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;



namespace Bob {
  public class ExtendedClassificationParams : ClassificationParams {

    #region Serialized
    #endregion

    #region Operator Methods and Properties
    protected override void Init() {
      base.Init();
      Id = typeof(ExtendedClassificationFunction).FullName;
      Name = "ExtendedClassification";
    }
    #endregion
  }
}
