/*
 * Keeps models in an in-memory dictionary keyed by relation so the voter's Learn and Usage run
 * without a database; preFixKey2 is ignored and an unknown relation reads as an empty string.
 */
namespace Bob
{
  using System.Collections.Generic;

  public class ZENRATOR_TableVoting_Op_Test : ZENRATOR_TableVoting_Op
  {
    private Dictionary<string, string> models = new Dictionary<string, string>();

    public ZENRATOR_TableVoting_Op_Test()
      : base("Voter")
    { }

    public override string GetCharModel(string Relation, string preFixKey2 = null)
    {
      if (models.ContainsKey(Relation))
        return models[Relation];
      else
        return string.Empty;
    }

    public override void SetCharModel(string model, string relation)
    {
      if (models.ContainsKey(relation))
        models[relation] = model;
      else
        models.Add(relation, model);
    }
  }
}
