/*
 * Contract for applying stored configuration to an object.
 */
namespace DrabeTix.Ide
{
  public interface IConfigurator
  {
    void Configure(object target);
  }
}
