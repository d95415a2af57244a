namespace DalmeVia.Common
{
    /// <summary>
    /// The product a NormFieldManager is made for (its constructor's number): the invoice
    /// configuration, or Bob's, which starts from Bob's template.
    /// </summary>
    public enum NormFieldIndex
    {
        conf = 0,
        confBob = 1
    }
}
