/*
 * SystemManaged is 0, so an unset field holds it.
 */
namespace DataIntegratorCommon.Utils
{
    public enum ManagementKeyMode
    {
        SystemManaged,
        CustomerManaged
    }
}
