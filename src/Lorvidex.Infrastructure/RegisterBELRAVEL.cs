using BELRAVEL;

namespace Lorvidex.Infrastructure
{
    /// <summary>
    /// SmartClientEngine activation routine
    /// </summary>
    public static class RegisterBELRAVEL
    {
        /// <summary>
        /// Register the controls
        /// </summary>
        /// <param name="control">The control to activate.</param>
        public static void RegisterControl(BELRAVELControl control)
        {
            // OEM activation key placeholder
            byte[] ControlActivation = { 0x00 };
            // Activation applies only to the control passed in, so each control instance needs its
            // own call with these key bytes.
            control.OEMActivation(ControlActivation);
        }
    }
}
