/*
 * Describes one training resource: its name, displayed and trained class, OCR quality, results and
 * owning collection, with operations to delete and train it.
 */
namespace DrabeTix.Act.Design.Training
{
    public interface IActTrainResource
    {
        string Name { get; }

        string DisplayClass { get; set; }

        string TrainedClass { get; set; }

        int OcrQuality { get; }

        ActResourceResults ResourceResults { get;}

        ActTrainResources ActResources { get; }

        void Delete();

        void Train();
    }
}
