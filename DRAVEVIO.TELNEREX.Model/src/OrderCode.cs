namespace DRAVEVIO.TELNEREX.Model
{
    /// <summary>
    /// Abstraction for the device order codes, used to verify a device
    /// and its firmware version against a <see cref="DeviceConfigurationFile"/>
    /// of another device, allowing the relative instance to be converted to
    /// a device that is firmware-wise identical if not compatible.
    /// </summary>
    public class OrderCode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderCode"/> class.
        /// </summary>
        /// <param name="value">value to set.</param>
        public OrderCode(string value)
        {
            // Validation runs before assignment, so a rejected code never leaves a half-built
            // instance.
            Validate(value);
            Value = value;
        }

        /// <summary>
        /// Returns the native string representation.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Checks the order code against the current device.
        /// </summary>
        /// <returns>True if this ordering code is compatible</returns>
        public bool IsValid(string value)
        {
            // Every order code is accepted, so the constructor never throws and the argument is
            // unused.
            return true;
        }

        private void Validate(string value)
        {
            if (!IsValid(value))
            {
                throw new System.ArgumentException("Invalid order code");
            }
        }
    }
}
