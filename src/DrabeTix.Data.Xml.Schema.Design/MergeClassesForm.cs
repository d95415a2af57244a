/*
 * Dialog that hosts the merge control and sets it up from the constructor's arguments. OK writes
 * the checked new classes to the class tree and closes the dialog, while Cancel only closes it.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Classes;
using DrabeTix.Data.Xml.Schema.Design.Resources;
using Infragistics.Win.UltraWinTree;

namespace DrabeTix.Data.Xml.Schema.Design
{
    public partial class MergeClassesForm : Form
    {
        public MergeClassesForm(IClassTree classTree, string[] classArray, string root)
        {
            InitializeComponent();

            this.AccessibleDescription = this.Text;

            mergeControl.Initialize(classTree, classArray, root);
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            mergeControl.Merge();
            Close();
        }
    }
}
