/*
 * Contract for a service that keeps SLD configuration and collects with it.
 */
namespace InvoiceCaptureCenter.SLD
{
    public interface ISLDService
    {
        SLDConfigurationData SLDConfigurationData { get; set; }
        void Collect(SLDConfigurationData config);
    }
}
