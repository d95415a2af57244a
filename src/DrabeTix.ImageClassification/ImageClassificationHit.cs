/*
 * Holds one candidate category for an image with the confidence the classifier gave it; the
 * category defaults to an empty string rather than null.
 */
namespace DrabeTix.ImageClassification
{
  public class ImageClassificationHit
  {

    private double confidence;
    private string category = "";


    public ImageClassificationHit()
    {
    }

    public ImageClassificationHit(string category, double confidence)
    {
      this.category = category;
      this.confidence = confidence;
    }


    public string Category
    {
      get { return this.category; }
      set { this.category = value; }
    }
    
    public double Confidence
    {
      get { return this.confidence; }
      set { this.confidence = value; }
    }
  }
}
