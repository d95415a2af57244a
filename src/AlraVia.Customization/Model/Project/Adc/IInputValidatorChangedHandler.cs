namespace AlraVia.Customization.Model.Project.Adc
{
    /// <summary>
	/// A handler that an <code>InputValidatorInternal</code> will use to notify
	/// listening <code>InputValidationInternal</code> objects. 
    /// </summary>
    public delegate void InputValidatorChangedHandler(InputValidatorInternal inputValidator, string oldId);
}
