// Stand-in for the Cdbc relay's WCF client (Cdbc.CdbcService.CdbcServiceClient). It only carries the
// endpoint the connection would call. The real client reads the named endpoint from app.config; the
// stand-in ships no config, so it builds the binding from the name: "CdbcService.ICdbcService.ssl"
// is HTTPS (transport security), "CdbcService.ICdbcService" is plain HTTP.
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Cdbc.CdbcService
{
    public class CdbcServiceClient : ClientBase<ICdbcService>
    {
        public CdbcServiceClient(string endpointConfigurationName, string remoteAddress)
            : this(endpointConfigurationName, new EndpointAddress(remoteAddress))
        {
        }

        public CdbcServiceClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(BindingFor(endpointConfigurationName), remoteAddress)
        {
        }

        private static Binding BindingFor(string endpointConfigurationName)
        {
            return endpointConfigurationName.EndsWith(".ssl", StringComparison.OrdinalIgnoreCase)
                ? new BasicHttpBinding(BasicHttpSecurityMode.Transport)
                : new BasicHttpBinding();
        }
    }
}
