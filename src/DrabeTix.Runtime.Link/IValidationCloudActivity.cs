/*
 * Extends a validation activity with cloud data: the image, the full text as XML documents keyed
 * by an integer, and the result, check and image tables. ReturnCloudResult sends back results with
 * a status and reject reason for a regid.
 */
using System.Collections.Generic;
using DrabeTix.Data.Xml;
using System.Data;
using System.Xml;
using System.IO;

namespace DrabeTix.Runtime.Link
{
  public interface IValidationCloudActivity : IValidationActivity, IActivity
  {
    void ReturnCloudResult(string regid, System.Data.DataTable resultFields, int status, RejectReason rejectreason, System.Data.DataTable checkresults);

    Stream Image { get; }
    Dictionary<int, XmlDocument> FullText { get; }  
    DataTable Result { get; }
    string regid { get; set; }
    object[] cappl { get; set; }
    bool CheckAvailable { get; set; }
    DataTable CheckResult { get; }
    DataTable ThumbnailImage { get; set; }
    DataTable RenderedImage { get; set; }
    ICustomActivity CustomActivity { get; }
  }
}
