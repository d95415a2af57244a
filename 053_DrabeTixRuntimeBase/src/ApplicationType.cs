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
		// The names that the SAP link gives the same kinds: configurations of the VIM function
		// (free variables), scenarios, and the cloud profiles of the remote scenarios.
		Freevariable = vim,
		Scenario = bob,
		RemoteScenario = cloud,
		// The names of the validation client: the adhoc applications, and the invoice (VIM) configurations.
		Adhoc = adhoc,
		Invoice = vim,
		ISH_CLOUD = cloud,
		// The project models' names: the adhoc applications and the invoice (VIM) configurations;
		// BC and IES applications, and the release entries the profile import skips, are kinds
		// no part of this version creates.
		AdHoc = adhoc,
		VIM = vim,
		BC,
		IES,
		Release,
		// the validation client's names: the invoice cloud and ad-hoc applications, the ad-hoc
		// validation; ERP and Express designer profiles are kinds of their own
		IcCloud = cloud,
		IcAdHoc = adhoc,
		Validation = adhoc,
		ERP,
		Express,
		// documents the validation client reads from files through the flow interface
		FlowInterface,
		// the invoice validation module's core applications
		Core
	}
} //namespace 
