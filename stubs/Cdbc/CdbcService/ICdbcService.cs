// Stand-in for the Cdbc relay's WCF service contract. The project calls no operation of it
// directly; CdbcConnection would, and the stand-in connection never reaches the service.
using System.ServiceModel;

namespace Cdbc.CdbcService
{
    [ServiceContract(ConfigurationName = "CdbcService.ICdbcService")]
    public interface ICdbcService
    {
    }
}
