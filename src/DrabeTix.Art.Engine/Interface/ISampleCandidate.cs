namespace DrabeTix.Art.Engine.Interface
{
    /// <summary>
    /// Represents a sample candidate.
    /// </summary>
    public interface ISampleCandidate
    {
        /// <summary>
        /// Gets the sample document identifier of the candidate. 
        /// </summary>
        int DocId { get; }

        /// <summary>
        /// Gets the confidence value of the inverted index.
        /// </summary>
        double InvIndexConfidence { get; }

        /// <summary>
        /// Gets or sets the confidence value of the voting algorithm.
        /// </summary>
        double VotedConfidence { get; set; }
    }
}
