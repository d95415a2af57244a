/*
 * Combines child sequences in fixed action slots. Slot 0 rewrites text, slot 1 normalizes a value,
 * slot 2 finds candidate values in a text, and an optional slot 3 holds an abstraction sequence.
 * Construct creates the first three when the list is empty, locks the list, and wires slot 0 into
 * slots 1 and 2 as their preparation step. Locate first lets slot 2 find locations in a
 * FulltextData. It then normalizes each found value with slot 1 and keeps only the locations that
 * succeed. Property changes relink phrase locators to a phrase action of the norm sequence.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DrabeTix.Data.Xml.Norm;
using DrabeTix.Rules.OcrNorm;

namespace DrabeTix.Rules.DataTypeLocator
{
  [NormMenuAllow(Hide = true, AllowAdd = false, AllowMove = false, AllowRemove = false, AllowRename = true)]
  [NormActionDescriptor("DrabeTix.Rules.DataTypeLocator.Design.NormLocateNormSequenceDescriptor,DrabeTix.Rules.DataTypeLocator")]
  public class NormLocateNormSequence : NormSequence, IDataTypeLocator
  {
    #region Fields(private)

    /// <summary>
    /// Preparation sequence for locating data types in the normalized value.
    /// </summary>
    private ReplaceNormSequence preparationSequence;

    /// <summary>
    /// The NormSequence that normalizes the locatable data types.
    /// </summary>
    private PreparableNormSequence normSequence;

    /// <summary>
    /// Sequence for locating the data types that are normalized by normSequence.
    /// </summary>
    private LocateNormSequence locateNormSequence;

    /// <summary>
    /// Transformation that will be applied to the normalized data.
    /// </summary>
    private ReplaceNormSequence abstractionSequence;
    #endregion Fields(private)

    #region Constructors
    /// <summary>
    /// Initializes new instance of NormLocateNormSequence class.
    /// </summary>
    public NormLocateNormSequence()
      : base()
    {
      Construct();
    }

    public NormLocateNormSequence(NormalizationBase norm)
      : base(norm)
    {
      Construct();
    }

    public NormLocateNormSequence(NormalizationBase norm, string name)
      : base(norm, name)
    {
      Construct();
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// Hidden from XML serialization; the typed slot properties below are public with setters that
    /// put each sequence back into its slot.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public new NormActionList Actions
    {
      get { return base.Actions; }
      set { base.Actions = value; }
    }

    public ReplaceNormSequence AbstractionSequence
    {
      set
      {
        this.abstractionSequence = value;
        if (this.abstractionSequence != null)
        {
          // Adding is unlocked only for this one append and locked again, keeping the fixed
          // layout; when a fourth slot already exists it is replaced instead.
          if (Actions.Count == 3)
          {
            this.Actions.AllowNew = true;
            this.Actions.Add(this.abstractionSequence);
            this.Actions.AllowNew = false;
          }
          else
          {
            this.Actions[3] = this.abstractionSequence;
          }
        }
        else if (Actions.Count == 4)
        {
          // Setting null removes slot 3 when present, again unlocking removal only for that call.
          this.Actions.AllowRemove = true;
          this.Actions.RemoveAt(3);
          this.Actions.AllowRemove = false;
        }
      }
      get { return abstractionSequence; }
    }

    public ReplaceNormSequence PreparationSequence
    {
      set
      {
        // The slot is replaced and the transformer links made in Construct are renewed here.
        this.Actions[0] = (this.preparationSequence = value);
        this.locateNormSequence.SetIStringTransformer(this.preparationSequence);
        this.normSequence.SetPreparationSequence(this.preparationSequence);
      }
      get { return this.preparationSequence; }
    }

    public PreparableNormSequence NormSequence
    {
      set
      {
        // This setter only fills the slot and the field; the preparation link and phrase links are
        // made by Construct, the PreparationSequence setter and UpdateSequences.
        this.Actions[1] = (this.normSequence = value);
      }
      get { return this.normSequence; }
    }

    public LocateNormSequence LocateNormSequence
    {
      set
      {
        this.Actions[2] = (this.locateNormSequence = value);
      }
      get { return this.locateNormSequence; }
    }
    #endregion Properties

    #region Methods(private)

    private void Construct()
    {
      // Defaults are added only to an empty list; the typed fields are then read from slots 0 to 2
      // whatever they hold, so those slots must contain the expected types.
      if (Actions.Count == 0)
      {
        this.Actions.Add(new ReplaceNormSequence(norm, "Preparation"));
        this.Actions.Add(new PreparableNormSequence(norm, "Norm"));
        this.Actions.Add(new LocateNormSequence(norm, "Data Types"));
      }
      // From here on the list refuses adds and removes; the AbstractionSequence setter and Clone
      // unlock it briefly for their own changes.
      this.Actions.AllowNew = false;
      this.Actions.AllowRemove = false;
      this.preparationSequence = this.Actions[0] as ReplaceNormSequence;
      this.normSequence = this.Actions[1] as PreparableNormSequence;
      this.locateNormSequence = this.Actions[2] as LocateNormSequence;

      // The locate sequence uses slot 0 as its transformer and the norm sequence uses it as its
      // preparation step, so both see the same rewriting.
      this.locateNormSequence.SetIStringTransformer(preparationSequence);
      this.normSequence.SetPreparationSequence(preparationSequence);
      UpdateSequences();

      this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(NormLocateNormSequence_PropertyChanged);
    }

    private void NormLocateNormSequence_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      UpdateSequences();
    }

    private void UpdateSequences()
    {
      // Each LocatePhraseAction in the locate sequence gets the first PhraseNormAction of the norm
      // sequence; if there is none, the locator is left as it is.
      foreach (NormAction na in locateNormSequence.Actions)
      {
        if (na is LocatePhraseAction)
        {
          foreach (NormAction nat in this.NormSequence.Actions)
          {
            if (nat is PhraseNormAction)
            {
              (na as LocatePhraseAction).PhraseBaseNormAction = nat as PhraseBaseNormAction;
              break;
            }
          }
        }
      }
    }
    #endregion Methods(private)

    #region Methods(public)

    /// <summary>
    /// Normalize input value
    /// </summary>
    /// <returns>Normalized String</returns>
    public override NormResult Normalize(string value)
    {
      // Delegates to slot 1, which applies the preparation step first when its own PrepareInput is
      // set.
      NormResult res = normSequence.Normalize(value);

      return CheckErrorMessage(res);
    }


    /// <summary>
    /// Builds slot 3 with one regex action whose pattern and replacement are both \d;
    /// RemoveAbstractionIfDefault recognizes exactly this shape.
    /// </summary>
    public void CreateDefaultAbstraction()
    {
      this.AbstractionSequence = new ReplaceNormSequence(this.Normalization, "Abstraction");
      ReplaceRegexAction replaceRegexAction = new ReplaceRegexAction(this.Normalization, "Abstract digits");
      replaceRegexAction.Pattern = @"\d";
      replaceRegexAction.Replace = @"\d";
      this.abstractionSequence.Actions.Add(replaceRegexAction);
    }

    public void RemoveAbstractionIfDefault()
    {
      if (abstractionSequence != null)
      {
        // Only an abstraction that still holds its single default action with the default pattern
        // and replacement is removed; any edit keeps it.
        if (this.abstractionSequence.Actions.Count == 1)
        {
          if (this.abstractionSequence.Actions[0] is ReplaceRegexAction)
          {
            ReplaceRegexAction rra = this.abstractionSequence.Actions[0] as ReplaceRegexAction;
            if (rra.Pattern == @"\d" && rra.Replace == @"\d")
            {
              this.AbstractionSequence = null;
            }
          }
        }
      }
    }

    private Location[] FilterLocations(Location[] locations)
    {
      List<Location> resultLocations = new List<Location>();
      foreach (Location location in locations)
      {
          // Each located value is normalized through this.Normalize; a location whose
          // normalization fails is dropped, and the others are changed in place to hold the
          // normalized value.
          NormResult res = this.Normalize(location.Value);
          if (res.Succeeded)
          {
              location.Value = res.Value;
              resultLocations.Add(location);
          }
      }
      return resultLocations.ToArray();
    }

    public Location[] Locate(FulltextData fulltextData)
    {
      Location[] locations = locateNormSequence.Locate(fulltextData);

      locations = FilterLocations(locations);

      return locations;
    }
    #endregion Methods(public)

    #region Members of ICloneable

    public override object Clone()
    {
      NormLocateNormSequence clone = base.Clone() as NormLocateNormSequence;

      // Remove the default actions created on construction
      clone.Actions.AllowRemove = true;
      // Removal runs from the highest index down so the other two keep their indexes until they
      // are removed; the entries after them then move into slots 0 onward and are read as the
      // clone's sequences.
      clone.Actions.RemoveAt(2);
      clone.Actions.RemoveAt(1);
      clone.Actions.RemoveAt(0);
      clone.Actions.AllowRemove = false;

      // set cloned actions
      clone.preparationSequence = clone.Actions[0] as ReplaceNormSequence;
      clone.normSequence = clone.Actions[1] as PreparableNormSequence;
      clone.locateNormSequence = clone.Actions[2] as LocateNormSequence;
      if (clone.Actions.Count == 4)
        clone.abstractionSequence = clone.Actions[3] as ReplaceNormSequence;

      // used to identify rule later
      clone.Id = this.Id;

      // Relinks the clone's own preparation sequence into its locate and norm sequences, as
      // Construct does for a new instance.
      clone.locateNormSequence.SetIStringTransformer(clone.preparationSequence);
      clone.normSequence.SetPreparationSequence(clone.preparationSequence);

      return clone;
    }
    #endregion Members of ICloneable
  }
}
