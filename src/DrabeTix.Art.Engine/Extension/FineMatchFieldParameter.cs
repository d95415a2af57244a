/*
 * Holds one field's fine-match settings: whether the match may widen over whole words to the left
 * or right, and whether the result should keep the sample's character count. ToString packs the
 * three flags into a code such as "L_S".
 */
namespace DrabeTix.Art.Engine.Extension
{
    public class FineMatchFieldParameter
    {
        /// <summary>
        /// Without arguments, only ExpectedSameCharacterCount starts true; both widening flags keep
        /// their false default.
        /// </summary>
        public FineMatchFieldParameter()
        {
            this.ExpectedSameCharacterCount = true;
        }
        public FineMatchFieldParameter(bool expectedSameCharacterCount, bool extendToTheLeft, bool extendToTheRight)
        {
            this.ExpectedSameCharacterCount = expectedSameCharacterCount;
            this.ExtendToTheLeft = extendToTheLeft;
            this.ExtendToTheRight = extendToTheRight;
        }
        public string FieldName { get; set; }
        public string DocumentName { get; set; }
        public bool ExpectedSameCharacterCount { get; set; }
        public bool ExtendToTheLeft { get; set; }
        public bool ExtendToTheRight { get; set; }

        public override string ToString()
        {
            return (ExtendToTheLeft ? "L" : "_") + (ExtendToTheRight ? "R" : "_")+(ExpectedSameCharacterCount ? "S": "_");
        }
    }
}
