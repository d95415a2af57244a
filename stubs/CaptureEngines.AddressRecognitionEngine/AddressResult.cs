// Stand-in for the address recognition engine's result (native engine, not served by any
// registry): the parts of an address that the engine found and the page lines it stands on.
using System.Drawing;
using System.Linq;
using CaptureEngines.MLText;

namespace CaptureEngines.AddressRecognitionEngine
{
    /// <summary>The stand-in engine does not classify, so its results stay UNDEFINED.</summary>
    public enum AddressCategories
    {
        UNDEFINED
    }

    public class AddressResult
    {
        public TextLine[] DocumentLines { get; set; }
        public string FullName { get; set; }
        public string Country { get; set; }
        public string Region { get; set; }
        public string District { get; set; }
        public string CityOrVillage { get; set; }
        public string ZipCode { get; set; }
        public string StreetAreaName { get; set; }
        public string POBox { get; set; }
        public string Building { get; set; }
        public AddressCategories AddressCategory { get; set; }

        /// <summary>A name, a street or PO box, a postcode and a place.</summary>
        public bool IsFullAddress =>
            !string.IsNullOrWhiteSpace(FullName) && !string.IsNullOrWhiteSpace(ZipCode) && !string.IsNullOrWhiteSpace(CityOrVillage)
            && (!string.IsNullOrWhiteSpace(StreetAreaName) || !string.IsNullOrWhiteSpace(POBox));

        public Rectangle GetContainingRectangle()
        {
            return Rectangle.Round(DocumentLines.Select(l => l.Bounds).Aggregate(RectangleF.Union));
        }

        public (RectangleF, int) GetContainingRectangleOfTokensMixture(string text, int startPos)
        {
            return TextDocumentExtensions.GetContainingRectangleOfTokensMixture(DocumentLines, TextFeatures.SplitTextToAddressTokens(text), startPos);
        }
    }
}
