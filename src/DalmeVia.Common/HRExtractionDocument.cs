/*
 * Describes the extraction document. Execute calls CreateFields, which adds five fields to the
 * output channel: three plain user fields and two date fields. Each field gets its own new
 * parameter object and a number that rises from 10 to 50. The field names must match the cases in
 * HRExtractionApplication.SetFieldProperties for its validation settings to apply.
 */
using RsoApi;
using System;
using System.Collections.Generic;
using Bob;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    public class HRExtractionDocument : BobDocument
    {
        public HRExtractionDocument()
        {
        }
        public override string Name
        {
            get { return "HRExtraction"; }
        }

        public override void Execute(OutputChannel channel)
        {
            CreateFields(channel);
        }

        public override List<Type> GetLegalFunctions()
        {
            return new List<Type>{typeof (UserPlainFieldFunction), typeof(DSEFunction) };
        }

        public override DialogResult OpenPropertiesDialog(OutputChannel channel)
        {
            // The channel argument is not used; the dialog opens against the current project.
            return SettingsDialog.CreateAndOpen(ProjectManager.Instance.CurrentProject.Project);
        }
        public void CreateFields(OutputChannel channel)
        {
                // Each call gets a fresh parameter instance, so the fields share no parameter
                // state.
                AddBobFunction(channel, "FirstName", typeof(UserPlainFieldFunction).ToString(), new UserPlainFieldParams(), true, 10);
                AddBobFunction(channel, "LastName", typeof(UserPlainFieldFunction).ToString(), new UserPlainFieldParams(), true, 20);
                AddBobFunction(channel, "EmployeeID", typeof(UserPlainFieldFunction).ToString(), new UserPlainFieldParams(), true, 30);
                AddBobFunction(channel, "DocumentDate", typeof(DateFunction).ToString(), new DateParams(), true, 40);
                AddBobFunction(channel, "DateOfBirth", typeof(DateFunction).ToString(), new DateParams(), true, 50);
            

        }

    }
}
