/*
 * A read field description that names the full-page creator as its project creator.
 */
using RecoStar;
using RecoStar.Parameter.Recognition;
using DrabeTix.Diagnostics.Tracing;

namespace RsoApi
{
    [RsoProjectCreatorType("RsoApi.RsoFullPageProjectCreator")]
    public class RsoFullPageFieldDescription : RsoReadFieldDescription
    {
    }
}
