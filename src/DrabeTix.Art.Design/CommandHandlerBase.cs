/*
 * Base for command handlers that keeps the ArtClientManager for subclasses and registers each
 * instance with the CommandBroker.
 */
using DrabeTix.ArtClient;
using DrabeTix.ArtClient.Utility;
using DrabeTix.Ide;

namespace DrabeTix.Art.Design
{
    internal abstract class CommandHandlerBase
    {
        private ArtClientManager artClientManager;

        public CommandHandlerBase(ArtClientManager artClientManager)
        {
            this.artClientManager = artClientManager;
            // This runs before the derived constructor body, so subclass fields are still unset
            // when the instance is registered.
            CommandBroker.Instance.RegisterHandler(this);
        }

        protected ArtClientManager ArtClientManager
        {
            get
            {
                return artClientManager;
            }
        }
    }
}
