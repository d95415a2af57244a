/*
 * Adds no members; all behaviour is inherited from OperatorImpl.
 */
namespace DrabeTix.IdsKernel
{
internal class FormsRegistrationImpl : OperatorImpl, IFormsRegistration
{
}
}
