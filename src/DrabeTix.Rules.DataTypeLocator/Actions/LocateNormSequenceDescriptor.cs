/*
 * Pairs the LocateNormSequence action with its designer control.
 */
namespace DrabeTix.Rules.DataTypeLocator.Actions
{
    public class LocateNormSequenceDescriptor : DrabeTix.Data.Xml.Norm.Design.NormSequenceDescriptor
    {
        public override System.Type Designer { get { return typeof(Design.LocateNormSequenceDesigner); } }

        /// <summary>
        /// The action's full type name serves as the name here, not a display label.
        /// </summary>
        public override string Name { get { return typeof(LocateNormSequence).FullName; } }
    }
}
