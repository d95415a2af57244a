/*
 * Adds to an activity a way to return validation results, plus a zip stream.
 */
using DrabeTix.Data.Xml;
using System.IO;

namespace DrabeTix.Runtime.Link
{
  public interface IValidationActivity: IActivity
  {
    void ReturnResult(ResultField[] resultFields, byte[] zugferdFileStream, byte[] signaturesFileStream, string zugver);
    Stream ZipStream { get; }
  }

}
