namespace DrabeTix.Runtime.Design.Ipx.My {
    
    
    /// <summary>
    /// Stellt die Basismethoden und die Ereignisse für die Anwendung zur Verfügung.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase {
        
        public MyApplication() {
        }
    }
}
