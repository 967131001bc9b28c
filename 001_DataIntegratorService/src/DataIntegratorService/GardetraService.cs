using DataIntegratorCommon.Utils;
using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Timers;

namespace DataIntegratorService
{
    public partial class GardetraService : ServiceBase
    {
        ScheduleTask scheduleTask = null;

        public GardetraService()
        {
            this.ServiceName = "SimpleDataIntegratorWorker";

            ServiceLogger.EnsureEventSource();

            // ExceptionObject need not be an Exception, so a placeholder exception is dumped
            // instead.
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                ServiceLogger.Error(ExceptionDumper.Dump(e.ExceptionObject as Exception ?? new Exception("UnhandledException: non-Exception object")));
            };

            TaskScheduler.UnobservedTaskException += (s, e) =>
            {
                ServiceLogger.Error(ExceptionDumper.Dump(e.Exception, "UnobservedTaskException"));
                // Marks the task exception as handled once it has been logged.
                e.SetObserved();
            };

            AutoLog = false;
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                scheduleTask = new ScheduleTask();
                scheduleTask.StartTimer();
            }
            catch (Exception ex)
            {
                ServiceLogger.Error(ExceptionDumper.Dump(ex, "OnStart failed"));
                // Rethrowing lets the service control manager see that the start failed.
                throw;
            }
        }

        protected override void OnStop()
        {
            scheduleTask.StopTimer();
            // Under Mono the runtime aborts the background threads at exit and waits for their handlers,
            // which hang on what the shutdown has already stopped (Parallel.For's tasks, the failure mail).
            // The process ends there as it does on Windows: its connections close and the server rolls
            // back a copy's open transaction.
            if (Type.GetType("Mono.Runtime") != null) AppDomain.CurrentDomain.ProcessExit += (s, e) => _exit(Environment.ExitCode);
        }

        [DllImport("libc")]
        private static extern void _exit(int status);
    }
}
