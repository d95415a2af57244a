/*
 * Serves the pages of a fulltext container from a temp reader. The page count comes from the
 * reader's page-data count, and each requested page's data XML is turned into a GeowordStore by
 * DataTranslator, using the table parameters given to the constructor.
 */
namespace Bob
{
  using ContSelfAdapt;
  using ZENRATOR.Table;

  public class FulltextContainerTempReader : FulltextContainer
  {
    private ZENRATOR_TempReaderExt tempReader;
    private readonly ZENRATOR.Table.TableParams parameters;

    public FulltextContainerTempReader(ZENRATOR_TempReaderExt tempReader, ZENRATOR.Table.TableParams parameters)
    {
      this.tempReader = tempReader;
      this.parameters = parameters;
    }

    protected override GeowordStore ReadNthPage(int i)
    {
      // An index at or beyond Length returns null instead of reading from the reader.
      if (i < this.Length)
      {
        var dataXml = tempReader.GetPageDataXml(i);
        return DataTranslator.ToGeowords(dataXml, i, parameters);
      }

      return null;
    }

    public override int Length
    {
      get { return this.tempReader.GetD_PageDataCount(); }
    }
  }
}
