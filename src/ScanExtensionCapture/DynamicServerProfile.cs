/*
 * Recognises server profiles written as placeholders, text wrapped in angle brackets, and resolves
 * them. The two built-in placeholders for batch and folder are answered directly from the
 * document, while any other placeholder is only unmasked so the caller can use the inner text as
 * an indexing field ID.
 */
using System;

using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Extension.Capture
{
    internal static class DynamicServerProfile
    {
        private const string MaskStart = "<";
        private const string MaskEnd = ">";
        private const string batchPlaceholder = MaskStart + "BATCH" + MaskEnd;
        private const string folderPlaceholder = MaskStart + "FOLDER" + MaskEnd;
        private const string barcodeAttributeName = "Barcode";
        private const string patchcodeAttributeName = "Patchcode";

        /// <summary>
        /// Stays null until DocumentPlaceholders is first read, which then fills it through
        /// CreatePlaceHolders.
        /// </summary>
        private static string[] placeHolders;

        private static void CreatePlaceHolders()
        {
            if (placeHolders == null)
            {
                placeHolders = new string[] { batchPlaceholder, folderPlaceholder};
            }
        }

        public static string[] DocumentPlaceholders
        {
            get
            {
                if (placeHolders == null)
                    CreatePlaceHolders();
                return placeHolders;
            }
        }

        public static bool IsPlaceholder(string profile)
        {
            // Calling StartsWith on a null profile throws. "<>" also counts as a placeholder, and
            // unmasking it gives an empty string.
            if (profile.StartsWith(MaskStart) && profile.EndsWith(MaskEnd))
                return true;
            return false;
        }

        public static string MaskAttribute(string attribute)
        {
            return MaskStart + attribute + MaskEnd;
        }

        public static string UnmaskAttribute(string profile)
        {
            // Example: "<Customer>" has length 10, so the substring starts at 1 and takes 10 - 2 =
            // 8 characters, giving "Customer".
            if (IsPlaceholder(profile))
                return profile.Substring(MaskStart.Length, profile.Length - (MaskStart.Length + MaskEnd.Length));
            return null;
        }

        public static bool IsDocumentAttribute(string placeholder)
        {
            // Comparison is exact and case-sensitive, so "<batch>" is not treated as a document
            // attribute.
            foreach (string stringPlaceholder in DocumentPlaceholders)
            {
                if (placeholder == stringPlaceholder)
                    return true;
            }
            return false;
        }

        public static string GetDocumentAttribute(string placeholder, IDocument document)
        {
            if (document == null)
                return null;
            
            // Matches the full masked form such as "<BATCH>", not the unmasked name.
            if (placeholder == batchPlaceholder)
                return document.ScanBatch.ToString();

            if (placeholder == folderPlaceholder)
            {
                return document.ScanFolder.ToString();
            }

            return null;
        }

        private static object GetAttribute(IDocument document, string name)
        {
            // searches all attributes
            for (int pageIndex = 0; pageIndex < document.PageCount; pageIndex++)
            {
                AttrBinary attrBinary = document.PageAt(pageIndex)["ATTRIBUTES"] as AttrBinary;
                // Returns an empty string as soon as a page has no binary ATTRIBUTES entry,
                // without looking at later pages.
                if (attrBinary == null)
                    return "";
                string value = AttributesWrapper.GetAttribute(attrBinary.Data, name) as string;
                // return the attribute if it is not null nor empty
                if (value != null && value != "")
                    return value;
            }
            // return empty string if attribute is not present
            return "";
        }
    }
}
