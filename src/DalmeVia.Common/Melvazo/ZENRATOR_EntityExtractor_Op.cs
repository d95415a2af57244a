/*
 * Loads and saves an EntityModel per relation key as compressed, serialized text in the base
 * class's binary model storage; saving serializes then zips, loading unzips, decodes UTF-8, then
 * deserializes.
 */
using Bob;
using ContSelfAdapt;
using System.Reflection;
using System.Text;
using DrabeTix.Diagnostics.Tracing;

namespace Melvazo
{
    public class ZENRATOR_EntityExtractor_Op : ZENRATOR_Instance
    {
        private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);
        public ZENRATOR_EntityExtractor_Op(string name) : base(name)
        {

        }

        /// <summary>
        /// When nothing is stored or the unzipped text is empty, a new empty EntityModel is
        /// returned instead of null.
        /// </summary>
        public EntityModel getEntityModel(string relation)
        {
            byte[] pIndex = GetBinModel(relation, null);
            if (pIndex == null)
            {
                return new EntityModel();
            } 
            string pJso = Encoding.UTF8.GetString(IXRARIX.Base.Compress.Unzip(pIndex));
            if (string.IsNullOrEmpty(pJso))
            {
                return new EntityModel();
            }
            EntityModel oCThis = (EntityModel)FENVABEX.LUPLUtils.Deserialize(pJso, typeof(EntityModel));
            return oCThis;
        }

        public void setEntityModel(string relation, EntityModel entityModel)
        {
            string tempJso = FENVABEX.LUPLUtils.Serialize(entityModel);
            // Zip takes the string directly, so getEntityModel's UTF-8 decode must stay matched to
            // it.
            byte[] zipJso = IXRARIX.Base.Compress.Zip(tempJso);
            SetBinModel(zipJso, relation);
        }
        
    }
}
