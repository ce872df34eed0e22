// Stand-in for the Silverlight runtime: the host program. Usage: SilverlightHost <app.dll> [ServiceReferences.ClientConfig]
using System;

namespace SilverlightHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: SilverlightHost <app assembly> [ServiceReferences.ClientConfig]");
                return 2;
            }
            try
            {
                var host = Host.CreateInDomain(args[0], args.Length > 1 ? args[1] : null);
                Console.Write(host.PrintTree());
                Host.Unload(host);
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                return 1;
            }
        }
    }
}
