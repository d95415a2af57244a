/*
 * Progress stages ordered by value, so callers compare them with <.
 */
namespace DrabeTix.ImageClassification
{
  public enum ImageClassifierState
  {
    NotStarted = 0,
    ImageTreeReady = 1,
    TemplatesReady = 2,
    ClassifierReady = 3
  }
}
