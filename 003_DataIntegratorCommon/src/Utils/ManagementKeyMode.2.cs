namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Specifies how encryption keys are managed in this install.
    /// </summary>
    public enum ManagementKeyMode
    {
        /// <summary>
        /// Keys are managed by the system.
        /// </summary>
        SystemManaged = 0,

        /// <summary>
        /// Keys are managed by the customer.
        /// </summary>
        CustomerManaged = 1,
    }
}
