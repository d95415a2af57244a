#region Using directives

using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace Lorvidex
{
    #region Class ColorizeFieldGroups

    /// <summary>
    /// Definition of the ColorizeFieldGroups class.
    /// </summary>
    public partial class ColorizeFieldGroups
    {
        #region Private Fields (4)

        /// <summary>
        /// The IContainer object.
        /// </summary>
        private IContainer components = null;

        private Button button1;
        private Button button2;
        private Button button3;

        #endregion Private Fields

        #region Public Methods (1)

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><tt>true</tt> if managed resources should be disposed; otherwise, <tt>false</tt>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Public Methods
    }

    #endregion Class ColorizeFieldGroups
}
