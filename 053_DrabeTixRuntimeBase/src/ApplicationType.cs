namespace DrabeTix.Runtime.Base
{
    /// <summary>
    /// Members take values in declaration order, so vim is 0 and is the default value.
    /// </summary>
    public enum ApplicationType
	{
        vim,
		bob,
		cloud,
		adhoc
	}
} //namespace 
