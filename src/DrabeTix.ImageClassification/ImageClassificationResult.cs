/*
 * Collects the scored hits for one classified image, whether the result counts as decisive (Ok),
 * and, after Evaluate, whether the top hit agrees with a known category.
 */
using System.Collections.Generic;

namespace DrabeTix.ImageClassification
{
  public class ImageClassificationResult
  {
    private bool ok;
    private List<ImageClassificationHit> hits;
    private bool? correct;


    public ImageClassificationResult()
    {
      this.hits = new List<ImageClassificationHit>();
    }

    public bool Ok
    {
      get{ return this.ok; }
      set{ this.ok = value; }
    }
    
    public List<ImageClassificationHit> Hits
    {
      get{ return this.hits; }
      set{ this.hits = value; }
    }
    
    public bool? Correct
    {
      get { return this.correct; }
      set { this.correct = value; }
    }


    public int HitCount
    {
      get { return this.hits.Count; }
    }

    public bool HasHits
    {
      get { return this.hits.Count > 0; }
    }


    /// <summary>
    /// Reads only hits[0], so it relies on the hits being sorted best first. Correct stays null
    /// with no hits, which tells "no answer" apart from a wrong one.
    /// </summary>
    public void Evaluate(string referenceCategory)
    {
      if (this.HasHits)
      {
        if (this.hits[0].Category == referenceCategory)
        {
          this.correct = true;
        }
        else
        {
          this.correct = false;
        }
      }
      else
      {
        this.correct = null;
      }
    }
  }
}
