/*
 * A document type strategy with no settings control and no work of its own: GetUi returns null and
 * Execute leaves the channel unchanged. It only carries a Layout settings object and passes
 * SupervisedLearning straight through to the base class.
 */
namespace DalmeVia.Common {
	using System;
	using System.Windows.Forms;

	[Serializable]
	public class GenericStrategy : BaseDocumentTypeStrategy
    {
        public override string Name
		{
			get
			{
				return Properties.Resources.Other;
			}
		}

        public DocumentTypeLayoutSettings Layout { get; set; } = new DocumentTypeLayoutSettings();

        public override bool SupervisedLearning
        {
            get
            {
                return base.SupervisedLearning;
            }
            set
            {
                base.SupervisedLearning = value;
            }
        }

        public override Control GetUi()
        {
            return null;
        }

        public override void Execute(OutputChannel channel)
        {
        }
    }
}
