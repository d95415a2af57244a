using DalmeVia.Common;
using System;
namespace Bob{
    [Serializable]
    public class PhraseListParams : BobParams{
        public PhraseListParams(){
            // The Id is taken from PhraseListFunction.
            Id = typeof(PhraseListFunction).FullName;
            Name = "PhraseList";
        }
    }
}
