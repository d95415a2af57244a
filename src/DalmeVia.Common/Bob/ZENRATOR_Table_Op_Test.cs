/*
 * Keeps char models in a dictionary keyed by relation instead of the database, so Learn and Usage
 * read and write models there.
 */
namespace Bob
{
  using ZENRATOR.Table;
  using System.Collections.Generic;

  public class ZENRATOR_Table_Op_Test : ZENRATOR_Table_Op
  {
    private Dictionary<string, string> models = new Dictionary<string, string>();

    public ZENRATOR_Table_Op_Test(ZENRATOR.Table.TableParams parameters)
      : base("Table", "", parameters)
    { }

    /// <summary>
    /// preFixKey2 is ignored. An unknown relation returns an empty string, which Usage treats as
    /// having no model.
    /// </summary>
    public override string GetCharModel(string Relation, string preFixKey2 = null)
    {
      if (models.ContainsKey(Relation))
        return models[Relation];
      else
        return string.Empty;
    }

    /// <summary>
    /// A later write for the same relation replaces the earlier model.
    /// </summary>
    public override void SetCharModel(string model, string relation)
    {
      if (models.ContainsKey(relation))
        models[relation] = model;
      else
        models.Add(relation, model);
    }
  }
}
