namespace DrabeTix.Runtime.Design.Ipx.My {
    
    
    /// <summary>
    /// Stellt grundlegende Methoden zum Steuern des eigenen Computers zur Verfügung.
    /// Liefert außerdem schnellen Zugriff auf mehrere häufig verwendete gemeinsame .NET Framework-Objekte.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer {
        
        [global::System.Diagnostics.DebuggerHiddenAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public MyComputer() {
        }
    }
}
