namespace Bob
{
    /// <summary>
    /// The settings of a BobTransformer in the sitemap. The transformer reads its profile from the
    /// folder of its sitemap, so it keeps none of its own.
    /// </summary>
    public class BobTransformerSettings
    {
    }
}
