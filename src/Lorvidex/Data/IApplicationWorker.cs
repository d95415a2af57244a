/*
 * Internal contract whose single method hands over a new BusinessDataProvider.
 */
namespace Lorvidex.Data
{
    internal interface IApplicationWorker
    {
        void ChangeDataProvider(BusinessDataProvider provider);
    }
}
