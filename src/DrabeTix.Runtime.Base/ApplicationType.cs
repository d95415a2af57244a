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
		adhoc,
		// BC and IES applications, and the release entries the profile import skips, are kinds
		// no part of this version creates.
		BC,
		IES,
		Release,
		// the validation client's ERP and Express designer profiles
		ERP,
		Express,
		// documents the validation client reads from files through the flow interface
		FlowInterface,
		// the invoice validation module's core applications
		Core
	}
} //namespace 
