using System.ServiceProcess;

namespace DataIntegratorService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new GardetraService()
            };

            // Blocks until every listed service stops. It works only when the service control
            // manager starts the process.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
