// Stand-in for the server that isn't in the repo (ElbeNo's DataService): hosts the in-memory DataService under
// Mono's System.ServiceModel, BasicHttpBinding at http://127.0.0.1:Port/DataService.svc (Port from App.config, or the
// first argument), until Enter. Tests call Start(port) and Close the host they get.
using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace ElbeNo.Web
{
    public static class Program
    {
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(new DataService(), new Uri("http://127.0.0.1:" + port + "/"));
            host.AddServiceEndpoint(typeof(DataService), new BasicHttpBinding(), "DataService.svc");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Start(int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]));
            Console.WriteLine("DataService stand-in listening at " + host.BaseAddresses[0] + "DataService.svc");
            // Without a console (stdin at end), run until the process is stopped.
            if (Console.ReadLine() == null)
                Thread.Sleep(Timeout.Infinite);
            host.Close();
        }
    }
}
