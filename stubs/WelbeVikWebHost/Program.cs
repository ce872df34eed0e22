// Stand-in for IIS's part in hosting WelbeVik.Web (001): MonthDataService.svc has no .svc file or Web.config in the
// repo, so this program opens a ServiceHost for WelbeVik.Web.MonthDataService with a BasicHttpBinding endpoint at
// http://127.0.0.1:Port/MonthDataService.svc (Port from App.config, or the first argument) and runs until Enter.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace WelbeVikWebHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            ServiceHost host = new ServiceHost(typeof(WelbeVik.Web.MonthDataService), new Uri("http://127.0.0.1:" + port + "/"));
            host.AddServiceEndpoint(typeof(WelbeVik.Web.MonthDataService), new BasicHttpBinding(), "MonthDataService.svc");
            host.Open();
            Console.WriteLine("MonthDataService listening at " + host.BaseAddresses[0] + "MonthDataService.svc");
            // Without a console (stdin at end), run until the process is stopped.
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            host.Close();
        }
    }
}
