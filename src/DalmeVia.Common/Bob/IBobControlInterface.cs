using System;
using System.Collections.Generic;
using System.Linq;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Delegate used to notify that the document classes have changed
    /// </summary>
    public delegate void ClassesChangedDelegate(string[] newClasses, string[] newClassesDisplay);

    /// <summary>
    /// Interface IBobControlInterface must exist so that the caller always sets the Properties: Parameters and ocdialog
    /// </summary>
    public interface IBobControlInterface
    {
        /// <summary>
        /// Access to the profile that is currently modified by this control.
        /// </summary>
        Practice Parameters { get; set; }

        /// <summary>
        /// Property to access the dialog
        /// </summary>        
        object ocdialog { get; set; }

        /// <summary>
        /// Raised by a settings control when the settings tree needs to be rebuilt. It uses the
        /// plain EventHandler signature, so no details travel with it, and a handler has to read
        /// what changed from Parameters or the dialog. Raising it while no handler is attached
        /// throws NullReferenceException unless the implementer checks for null first.
        /// </summary>
        event EventHandler UpdateSettingsTree;
    }

    /// <summary>
    /// Interface every Bob Lookupwindow has to implement to retrieve data from DMS database
    /// </summary>
    public interface IBobLookupInterface : IBobControlInterface
    {
        /// <summary>
        /// Property to set the given BobFunction (needed for Bob functions of type Lookup) to make the BobFunction's data available to the Lookupwindow
        /// </summary>        
        BobFunction BobFunction { set; }
    }

    /// <summary>
    /// BobSettings has to implement this interface to give users access to certain properties/functions
    /// </summary>
    public interface IBobSettingsDialog
    {
        /// <summary>
        /// Opens the <i>Edit IPJ</i> window that allows the user to edit the OCR settings of a given profile (ipj file).
        /// </summary>
        /// <param name="ipjName">The complete file name of the IPJ that should be used.</param>
        void EditIpj(string ipjName);

        /// <summary>
        /// Opens the <i>Edit IPJ</i> window that allows the user to edit the OCR user settings (not yet relevant to OCS/OCC).
        /// </summary>
        void EditUserIpj();

        /// <summary>
        /// ComboBox items for the possible User Practices.
        /// </summary>
        IEnumerable<UserPractice> CmbUserPractices { get; }

        /// <summary>
        /// Gibt das gerade aktuelle Objekt zurück, das die Felddefinitionen beinhaltet.
        /// Diese Methode existiert nur, damit die Methode LookAtFieldContent in BobSettings
        /// funktioniert.
        /// </summary>
        OutputField CurrentField { get; }

        /// <summary>
        /// The definitions of the norm fields (including custom fields)
        /// </summary>
        NormFieldManager NormFields { get; }
    }
}
