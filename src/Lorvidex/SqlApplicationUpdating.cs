#region Using directives

using System.Windows.Forms;

#endregion

namespace Lorvidex
{
    #region Class SqlApplicationUpdating

    /// <summary>
    /// Definition of the SqlApplicationUpdating class.
    /// </summary>
    public partial class SqlApplicationUpdating : Form
    {
        #region Constructors (1)

        /// <summary>
        /// Creates a new SqlApplicationUpdating object.
        /// </summary>
        public SqlApplicationUpdating()
        {
            // ProgressBar has a private setter and is assigned inside InitializeComponent, so it
            // stays null until this call returns.
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets/sets the ProgressBar object.
        /// </summary>
        public ProgressBar ProgressBar { get; private set; }

        /// <summary>
        /// Sets the Label2.
        /// </summary>
        public string ProjectName
        {
            // Write-only. The text appears under the "Updating application:" caption.
            set { this.label2.Text = value; }
        }
        #endregion Properties
    }
    #endregion Class SqlApplicationUpdating
}
