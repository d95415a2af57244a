/*
 * Declares three callbacks, one for each wrong-recognition case: not recognized, bad checksum and
 * regular expression.
 */
namespace Nordaza.Scan.DocumentModel
{
  public interface IWrongRecognizedIndexHandler
  {
    void OnNotRecognized();

    void OnBadChecksum();

    void OnRegularExpression();
  }
}
