/*
 * Holds one feature's extracted cell value and the likelihood computed for it later.
 */
namespace ZENRATOR.Table
{
    public class FeatureResult<T> : IFeatureResult
    {
        public FeatureResult(T cellValue)
        {
            CellValue = cellValue;
        }

        public T CellValue { get; private set; }

        public double CellLikelihood { get; set; }
    }
}
