using DrabeTix.Art.Kernel;
using DrabeTix.Data.Xml;
using System;
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Extension
{
    /// <summary>
    /// Describes the sample text on the same line before and after a sample field, the gap to the
    /// neighbouring characters, and the field's width, zone and page.
    /// </summary>
    class SampleFieldInformation
    {
        public IField Field { get; set; }
        public bool StartsWithWord
        {
            get
            {
                // True when nothing precedes the field on its line, or when the preceding text
                // ends in a blank, so the field begins a word.
                return (PrevLineString == "" || PrevLineString[PrevLineString.Length - 1] == ' ');
            }
        }

        public bool EndsWithWord
        {
            get
            {
                // True when nothing follows the field on its line, or when the following text
                // starts with a blank, so the field ends a word.
                return (NextLineString == "" || NextLineString[0] == ' ');
            }
        }
        /// <summary>
        /// Pixel gap from the field's last character to the next character; -1 when there is no
        /// aligned neighbour or the gap is negative.
        /// </summary>
        public int NextCharDistance { get; set; }
        public string NextLineString { get; set; }
        /// <summary>
        /// Pixel gap from the previous character to the field's first character; -1 when the word
        /// before the field is not aligned.
        /// </summary>
        public int PrevCharDistance { get; set; }
        public string PrevLineString { get; set; }
        public int Width { get; set; }
        public System.Drawing.Rectangle TransformedZone { get; set; }
        public int PageIndex { get; set; }
        public bool ContainsAlphas { get; set; }

        /// <summary>
        /// A negative start word index means the field matched no sample word; the result then
        /// carries only the field, with empty strings and zero distances.
        /// </summary>
        internal static SampleFieldInformation GetSampleFieldInformation(IField sampleField, List<OcrWord> sampleWords, Transform2D sampleTransformation, FieldWordIndizes fieldWordIndizes)
        {
            if (fieldWordIndizes.FieldStartWordIndex < 0)
            {
                return new SampleFieldInformation { Field = sampleField, PrevLineString = "", NextLineString = "" };
            }
            // Neighbour words are tested against the transformed zone, so the sample words and the
            // transformation must share one coordinate space.
            System.Drawing.Rectangle transformedZone = sampleTransformation.Transform(sampleField.Zone);
            bool containsAlphas = StringContainsAlphas(sampleField.Value);
            #region

            int prevCharDistance = -1;
            string prevLineString = "";
            // Search for previous characters
            // Start very close to the word
            int numberOfWordsBack = 8;
            // If the first character is inside the field everything is ok
            if (fieldWordIndizes.FirstCharacterIndexInField == 0)
            {
                #region
                // Only if the previous word exists check if it is aligned to the field.
                if ((fieldWordIndizes.FieldStartWordIndex > 0) &&
                    KeyCandidate.GetZoneRelation(transformedZone, sampleWords[fieldWordIndizes.FieldStartWordIndex - 1].Location.Zone) == CandidateType.Aligned)
                {
                    // Calcualte the distance to the space to the previous char
                    prevCharDistance = sampleWords[fieldWordIndizes.FieldStartWordIndex].Chars[fieldWordIndizes.FirstCharacterIndexInField].Location.Zone.Left - sampleWords[fieldWordIndizes.FieldStartWordIndex - 1].Location.Zone.Right;
                }
                #endregion
            }
            else
            {
                #region

                // Calcualte the distance to the space to the previous char
                prevCharDistance = sampleWords[fieldWordIndizes.FieldStartWordIndex].Chars[fieldWordIndizes.FirstCharacterIndexInField].Location.Zone.Left - sampleWords[fieldWordIndizes.FieldStartWordIndex].Chars[fieldWordIndizes.FirstCharacterIndexInField - 1].Location.Zone.Right;
                // Get the characters from the current word and add them to the line string
                prevLineString = sampleWords[fieldWordIndizes.FieldStartWordIndex].WordValue.Substring(0, fieldWordIndizes.FirstCharacterIndexInField);

                #endregion
            }
            #region
            // Collects up to 8 aligned words before the field, right to left. The test is "> i",
            // not ">= i", so word 0 is never added.
            for (int i = 1; i <= numberOfWordsBack; i++)
            {
                // Check if the word exists
                if (fieldWordIndizes.FieldStartWordIndex > i)
                {
                    // If it is aligned add it to the prev string.
                    if (KeyCandidate.GetZoneRelation(transformedZone, sampleWords[fieldWordIndizes.FieldStartWordIndex - i].Location.Zone) == CandidateType.Aligned)
                    {
                        // If the begin of the field is higher then the previous words end continue, else break
                        if (transformedZone.Left > sampleWords[fieldWordIndizes.FieldStartWordIndex - i].Location.Zone.Right)
                        {
                            // Add all words to the prevString with blank as sepertor
                            prevLineString = sampleWords[fieldWordIndizes.FieldStartWordIndex - i].WordValue + " " + prevLineString;
                            // Stops at the first word that is not aligned or that reaches past the
                            // field's left edge, so only one contiguous run of words is taken.
                            continue;
                        }
                    }
                }
                // Aborting
                break;
            }
            #endregion





            #endregion
            // Search for following characters
            int nextCharDistance = -1;
            // The loop below reuses the eight-word limit for the words that follow the field.
            string nextLineString = "";
            // If the last character is the last character of the last word within the space, everything is ok.
            if (fieldWordIndizes.LastCharacterIndexInField == sampleWords[fieldWordIndizes.FieldEndWordIndex].Chars.Count - 1)
            {
                #region
                // Only if the next word exists check if it is aligned to the field.
                if ((fieldWordIndizes.FieldEndWordIndex + 1 < sampleWords.Count) &&
                    KeyCandidate.GetZoneRelation(transformedZone, sampleWords[fieldWordIndizes.FieldEndWordIndex + 1].Location.Zone) == CandidateType.Aligned)
                {
                    // Calcualte the distance to the space to the next char
                    nextCharDistance = sampleWords[fieldWordIndizes.FieldEndWordIndex + 1].Location.Zone.Left - sampleWords[fieldWordIndizes.FieldEndWordIndex].Chars[fieldWordIndizes.LastCharacterIndexInField].Location.Zone.Right;
                    // A negative gap means the next word overlaps the field's last character, so
                    // it is treated as having no usable neighbour.
                    if (nextCharDistance < 0) { nextCharDistance = -1; }
                }
                #endregion
            }
            else
            {
                #region
                // Else if the last character in the field is somewhere in a word check the next character
                // Calcualte the distance to the space to the next char
                nextCharDistance = sampleWords[fieldWordIndizes.FieldEndWordIndex].Chars[fieldWordIndizes.LastCharacterIndexInField + 1].Location.Zone.Left - sampleWords[fieldWordIndizes.FieldEndWordIndex].Chars[fieldWordIndizes.LastCharacterIndexInField].Location.Zone.Right;
                // Get the characters from the current word and add them to the line string
                nextLineString = sampleWords[fieldWordIndizes.FieldEndWordIndex].WordValue.Substring(fieldWordIndizes.LastCharacterIndexInField + 1);
                #endregion
            }
            #region

            // Collects up to 8 aligned words after the field. A word that starts at or before the
            // field's right edge ends the run.
            for (int i = 1; i <= numberOfWordsBack; i++)
            {
                // Check if the word exists
                if (fieldWordIndizes.FieldEndWordIndex + i < sampleWords.Count)
                {
                    // If it is aligned add it to the next string.
                    if (KeyCandidate.GetZoneRelation(transformedZone, sampleWords[fieldWordIndizes.FieldEndWordIndex + i].Location.Zone) == CandidateType.Aligned)
                    {
                        // if the zone ends in this ocr word, then we must break
                        if (transformedZone.Right >= sampleWords[fieldWordIndizes.FieldEndWordIndex + i].Location.Zone.Left)
                        {
                            // The zone still reaches into this word, so it belongs to the field
                            // and not to the following text.
                            break;
                        }


                        // Add all words to the nextString with blank as sepertor
                        nextLineString = nextLineString + " " + sampleWords[fieldWordIndizes.FieldEndWordIndex + i].WordValue;

                        // Each appended word gets a leading blank. If the field ended on a word
                        // boundary the string starts with a blank, which EndsWithWord relies on.
                        continue;
                    }
                }
                // Aborting
                break;
            }
            #endregion
            // Width is measured from the first field character's left edge to the last one's right
            // edge. For example, 120 to 310 gives 190.
            SampleFieldInformation sfi = new SampleFieldInformation
            {
                Field = sampleField,
                ContainsAlphas = containsAlphas,
                NextCharDistance = nextCharDistance,
                NextLineString = nextLineString,
                PrevCharDistance = prevCharDistance,
                PrevLineString = prevLineString,
                Width = sampleWords[fieldWordIndizes.FieldEndWordIndex].Chars[fieldWordIndizes.LastCharacterIndexInField].Location.Zone.Right - sampleWords[fieldWordIndizes.FieldStartWordIndex].Chars[fieldWordIndizes.FirstCharacterIndexInField].Location.Zone.Left
            };
            sfi.TransformedZone = transformedZone;
            // The page index comes from the start word, so a field that spans pages reports its
            // first page.
            sfi.PageIndex = sampleWords[fieldWordIndizes.FieldStartWordIndex].Location.PageIndex;
            return sfi;
        }
        /// <summary>
        /// Returns true if any character is a Unicode letter; an empty string returns false.
        /// </summary>
        internal static bool StringContainsAlphas(string value)
        {
            bool containsAlphas = false;
            foreach (char ch in value)
            {
                if (Char.IsLetter(ch))
                {
                    containsAlphas = true;
                }
            }
            return containsAlphas;
        }
    }
}
