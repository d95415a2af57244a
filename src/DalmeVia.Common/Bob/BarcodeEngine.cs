using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using ZXing;

namespace Bob
{
    /// <summary>
    /// Reads the barcodes on the used pages of a document's images, through ZXing. The modes say
    /// which symbologies are read: one-dimensional codes, all codes including QR codes, or the
    /// separator sheets' codes printed horizontally (3) or vertically (4). Every code read becomes an
    /// alternative in TempResults; the result is the first one whose type is the expected one, else
    /// the first one. A content check hands back the content to keep, or an empty string to drop it.
    /// </summary>
    public class BarcodeEngine : IDisposable
    {
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(BarcodeEngine));

        public enum BarcodeMode
        {
            BarcodeAuto = 0,
            BarcodeAutoWithForcedPrediction = 1,
            AllBarcodes = 2,
            SeparatorHorizontal = 3,
            SeparatorVertical = 4
        }

        private static readonly BarcodeFormat[] OneDimensional = new[]
        {
            BarcodeFormat.CODE_39, BarcodeFormat.CODE_93, BarcodeFormat.CODE_128, BarcodeFormat.CODABAR, BarcodeFormat.EAN_8,
            BarcodeFormat.EAN_13, BarcodeFormat.ITF, BarcodeFormat.UPC_A, BarcodeFormat.UPC_E
        };

        private readonly string name;
        private readonly string type;
        private readonly BarcodeMode mode;
        private readonly Func<string, string> checkContent;

        public BarcodeEngine(string name, string type, int mode, Func<string, string> checkContent)
        {
            this.name = name;
            this.type = type;
            this.mode = (BarcodeMode)mode;
            this.checkContent = checkContent ?? (c => c);
        }

        /// <summary>
        /// The name the barcode types are learned and configured under: "CodeQR" for QR codes, the
        /// symbology's name otherwise.
        /// </summary>
        public static string GetTypeName(BarcodeFormat format)
        {
            return format == BarcodeFormat.QR_CODE ? "CodeQR" : format.ToString();
        }

        public BobBarcodeResult Work(BobRuntimeDocument runtimeDoc, UsedPages usedPages, string expectedType, bool firstOnly)
        {
            BobBarcodeResult result = new BobBarcodeResult(name);
            List<BobBarcodeResult> found = new List<BobBarcodeResult>();
            foreach (int page in runtimeDoc.GetUsedPageNumbers(usedPages))
            {
                ImageSource source = runtimeDoc.PoolDoc.Sources[page] as ImageSource;
                if (source == null || string.IsNullOrEmpty(source.Url))
                {
                    continue;
                }

                found.AddRange(ReadPage(source.Url, page));
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }

            trace.WriteFinest(string.Format("BarcodeEngine mode {0}: {1} barcodes read", mode, found.Count));
            BobBarcodeResult best = found.FirstOrDefault(f => expectedType != null && f.BarcodeType == expectedType)
                ?? found.FirstOrDefault(f => type == null || type == "CodeQR" || type == "1dimensional" || f.BarcodeType == type);
            if (best != null)
            {
                result = new BobBarcodeResult(new BobStringResult(name, best.Value, best.PageNumber, best.Zone), best.BarcodeType);
            }

            result.TempResults.AddRange(found);
            return result;
        }

        private IEnumerable<BobBarcodeResult> ReadPage(string imageFile, int page)
        {
            BarcodeReader reader = new BarcodeReader();
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = (mode == BarcodeMode.AllBarcodes || mode == BarcodeMode.BarcodeAutoWithForcedPrediction)
                ? OneDimensional.Concat(new[] { BarcodeFormat.QR_CODE, BarcodeFormat.DATA_MATRIX, BarcodeFormat.PDF_417, BarcodeFormat.AZTEC }).ToList()
                : OneDimensional.ToList();
            reader.AutoRotate = mode != BarcodeMode.SeparatorHorizontal && mode != BarcodeMode.SeparatorVertical;

            using (Bitmap bitmap = new Bitmap(imageFile))
            {
                if (mode == BarcodeMode.SeparatorVertical)
                {
                    bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
                }

                Result[] reads = reader.DecodeMultiple(bitmap) ?? new Result[0];
                foreach (Result read in reads)
                {
                    string content = checkContent(read.Text);
                    if (string.IsNullOrEmpty(content))
                    {
                        continue;
                    }

                    Rectangle zone = Rectangle.Empty;
                    if (read.ResultPoints != null && read.ResultPoints.Length > 0)
                    {
                        int left = (int)read.ResultPoints.Min(p => p.X), top = (int)read.ResultPoints.Min(p => p.Y);
                        // A one-dimensional code is read along a line: its zone is at least one pixel high.
                        zone = new Rectangle(left, top, Math.Max(1, (int)read.ResultPoints.Max(p => p.X) - left), Math.Max(1, (int)read.ResultPoints.Max(p => p.Y) - top));
                    }

                    yield return new BobBarcodeResult(new BobStringResult(name, content, page, zone), GetTypeName(read.BarcodeFormat));
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
