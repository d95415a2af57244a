using DalmeVia.Common;
using System;
namespace Bob{
    [Serializable]
    public class PhraseListParams : BobParams{
        public PhraseListParams(){
            // The Id is taken from ExampleFunction, not from PhraseListFunction.
            Id = typeof(ExampleFunction).FullName;
            Name = "PhraseList";
        }
    }
}
