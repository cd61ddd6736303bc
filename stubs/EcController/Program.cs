// Starts the controller stand-in (see Controller.cs):
//   dotnet run --project stubs/EcController -- [--address 127.0.0.1] [--slaves slaves.txt]
// Each line of the slaves file is one slave: vendor,product,revision,name (numbers as 0x.. or decimal).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Ec_Link;

namespace EcController
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            IPAddress address = IPAddress.Loopback;
            string slavesFile = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--address")
                {
                    address = IPAddress.Parse(args[i + 1]);
                }
                else if (args[i] == "--slaves")
                {
                    slavesFile = args[i + 1];
                }
            }

            var slaves = (slavesFile == null ? new string[0] : File.ReadAllLines(slavesFile))
                .Where(line => line.Trim().Length > 0)
                .Select(line => line.Split(','))
                .Select(f => Controller.Slave((uint)ECInfoConverter.ParseNum(f[0].Trim()), (uint)ECInfoConverter.ParseNum(f[1].Trim()), (uint)ECInfoConverter.ParseNum(f[2].Trim()), f[3].Trim()));

            using (Controller controller = new Controller(address, slaves))
            {
                Console.WriteLine("EtherCAT controller stand-in on {0}, ports {1} and {2}, {3} slaves", address, EcComms.ECx_IP_PORT, EcComms.HICON_IP_PORT, controller.Slaves.Count);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
