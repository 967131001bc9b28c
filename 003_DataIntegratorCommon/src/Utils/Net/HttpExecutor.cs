/*
 * Each read of Instance returns a new executor with no fixed origin.
 */
namespace DataIntegratorCommon.Utils.Net
{
    public static class HttpExecutor
    {
        public static IHttpExecutor Instance => new HttpClientExecutor();
    }
}
