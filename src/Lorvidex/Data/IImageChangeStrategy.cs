namespace Lorvidex.Data
{
    /// <summary>
    /// Interface for ImageChangeStrategies of different kind of documents
    /// </summary>
    public interface IImageChangeStrategy
    {
        #region Interface methods
        /// <summary>
        /// Moves field data to follow inserted images. The meaning of position is left to each
        /// strategy.
        /// </summary>
        void Insert(BusinessDocument businessDocument, BusinessImage[] businessImages, int position);


        void Remove(BusinessDocument businessDocument, BusinessImage[] businessImages);
        #endregion
    }
}
