/*
 * A module with Startup and Terminate calls that bracket its lifetime.
 */
namespace Lorvidex.Services
{
    public interface IClientModule
    {
        void Startup();
        void Terminate();
    }
}
