using System.Collections.Generic;
using System.Xml;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// Runs the tasks of one normalization module on a document: each task's sequence on the
    /// values of the fields its targets name (by field name, or by an XPath under the document).
    /// A value the sequence normalizes is replaced and marked done; one it cannot is marked dirty.
    /// </summary>
    public class Normalizer
    {
        private readonly Normalization normalization;
        private readonly NormModule module;

        public Normalizer(Normalization normalization, NormModule module)
        {
            this.normalization = normalization;
            this.module = module;
        }

        public void Normalize(Document document)
        {
            if (module == null || module.Deactivated)
                return;
            foreach (NormTask task in module.Tasks)
            {
                NormSequence sequence = GetSequence(task);
                if (sequence == null)
                    continue;
                foreach (NormTarget target in task.Targets)
                {
                    foreach (IField field in GetFields(document, target))
                    {
                        NormResult result = sequence.Normalize(field.Value);
                        if (result.Succeeded)
                        {
                            field.Value = result.Value;
                            field.State = DataState.dsDone;
                        }
                        else
                        {
                            field.State = DataState.dsDirty;
                        }
                    }
                }
            }
        }

        /// <summary>The task's sequence; a module read from settings names it by id only, in the normalization.</summary>
        private NormSequence GetSequence(NormTask task)
        {
            if (task.Sequence != null || normalization == null)
                return task.Sequence;
            foreach (NormSequence sequence in normalization.Sequences)
            {
                if (sequence.Id == task.SequenceId)
                    return sequence;
            }
            return null;
        }

        private static IEnumerable<IField> GetFields(Document document, NormTarget target)
        {
            XmlNodeList selected = null;
            if (target is XPathTarget)
                selected = document.InnerXmlNode.SelectNodes(target.Name);
            foreach (IField field in document.GetAllFields())
            {
                if (target is FieldTarget && field.Name == target.Name)
                    yield return field;
                else if (selected != null)
                {
                    foreach (XmlNode node in selected)
                    {
                        if (node == field.InnerXmlNode)
                            yield return field;
                    }
                }
            }
        }
    }
}
