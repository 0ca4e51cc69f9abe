namespace NotificationService
{
    using System;
    using System.ServiceProcess;

    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            // Runs as a Windows service; ServiceBase.Run blocks until the service control manager
            // stops it.
            var servicesToRun = new ServiceBase[] { new NotificationThreads() };
            ServiceBase.Run(servicesToRun);
        }
    }
}
