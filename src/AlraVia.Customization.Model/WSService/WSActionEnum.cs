namespace AlraVia.WSService {
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:bol.services.ecm.alravia.com")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    public enum WSActionEnum {
        
        /// <remarks/>
        CREATE,
        
        /// <remarks/>
        UPDATE,
        
        /// <remarks/>
        DELETE,
        
        /// <remarks/>
        SET_CONTENT,
        
        /// <remarks/>
        SET_CONTENT_TYPE,
        
        /// <remarks/>
        SET_MAIN_COMP,
        
        /// <remarks/>
        ADD_LINKS,
        
        /// <remarks/>
        REMOVE_LINKS,
    }
}
