/*
 * A document type strategy for purchase orders. It keeps its SupervisedLearning flag in step with
 * a settings control that is built on first request. On Execute it adds four fields to an editable
 * data source and matches each one by Id to the channel's output fields to set a label and a
 * practice id.
 */
using System;
using DrabeTix.Runtime.Base;
using System.Windows.Forms;

namespace DalmeVia.Common
{
    [Serializable]
    public class PurchaseOrderStrategy : BaseDocumentTypeStrategy
    {
        /// <summary>
        /// Null until GetUi first runs; while it is null, the flag lives only in the base class.
        /// </summary>
        private PurchaseOrderStrategyControl control;

        public PurchaseOrderStrategy()
        {
        }

        public override string Name
        {
            get { return Properties.Resources.PurchaseOrder; }
        }

        public override bool SupervisedLearning
        {
            get
            {
                // Once the control exists, its state wins and is copied into the base before the
                // value is returned, so edits made in the UI are picked up on the next read.
                if (control != null)
                {
                    base.SupervisedLearning = control.SupervisedLearning;
                }
                return base.SupervisedLearning;
            }
            set
            {
                base.SupervisedLearning = value;

                if (control != null)
                {
                    control.SupervisedLearning = value;
                }
            }
        }

        public override Control GetUi()
        {
            if (control == null)
            {
                control = new PurchaseOrderStrategyControl();
                // Seeded from the stored flag so the new control shows the current setting.
                control.SupervisedLearning = base.SupervisedLearning;
            }

            return control;
        }

        public override void Execute(OutputChannel channel)
        {
            IEditableDataSource src = channel.DataSource as IEditableDataSource;
            // Channels whose data source is not editable are left unchanged.
            if (src != null)
            {

                AddField(channel, src, "Number", "OrderNumber");
                AddField(channel, src, "Date", "OrderDate");
                AddField(channel, src, "DeliveryDate", "DeliveryDate");
                AddField(channel, src, "Total", "OrderTotals");
            }
        }

        private void AddField(OutputChannel channel, IEditableDataSource ds, string name, string practiceId)
        {
            DataSourceField field = ds.AddField();
            field.Name = name;

            string id = field.Id;    

            // Every output field bound to the new data source field, found by its Id, gets the
            // field name as label and the given practice id. When nothing matches, only the data
            // source field is added.
            foreach (OutputField f in channel.OutputFields)
            {
                if (f.DataSourceField.Id == id)
                {
                    f.PresentationProperties.Label = name;
                    f.AutomationProperties.PracticeId = practiceId;
                }

            }
        }

        
    }
}
