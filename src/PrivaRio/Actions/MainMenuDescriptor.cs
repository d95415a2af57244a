/*
 * Pairs a main menu's Id with its display name. CompareWith treats two descriptors as equal when
 * both strings match.
 */
namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// Defines a main menu that should be created.
  /// </summary>
  public class MainMenuDescriptor
  {
    private string id;
    private string name;

    public MainMenuDescriptor(string id, string name)
    {
      this.id = id;
      this.name = name;
    }

    public string Id
    {
      get { return id; }
    }

    public string Name
    {
      get { return name; }
    }

    public bool CompareWith(MainMenuDescriptor mainMenuDescriptor)
    {
      // Both values are compared with string equality, so two null Ids count as equal.
      return (this.Id == mainMenuDescriptor.Id &&
        this.Name == mainMenuDescriptor.Name);
    }
  }
}
