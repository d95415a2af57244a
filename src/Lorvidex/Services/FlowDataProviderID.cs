/*
 * Lists the kinds of flow data provider: default, admin, pool, DSP test and several SAP variants.
 */
using DrabeTix.Runtime.Base;
using DrabeTix.Diagnostics.Tracing;

namespace Lorvidex.Services
{
    public enum FlowDataProviderID
    { 
        DefaultProvider,
        AdminProvider,
        PoolProvider,
        DspTestProvider,
        SapProvider,
        SapLearningProvider,
        SapCloudProvider,
        SapAdHocProvider      
    }
}
