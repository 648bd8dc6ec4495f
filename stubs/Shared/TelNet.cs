// Stand-in for the network test library (Lwolf): opens a TCP connection to each address and
// measures how long it takes.
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;

namespace Lwolf
{
    public class SpeedAdress
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public int port { get; set; }
        public string Key { get; set; }
        public bool isconn { get; set; }
        public long speed { get; set; }
    }

    public class TelNet
    {
        private const int TimeoutMs = 3000;

        public void doSocket(List<SpeedAdress> addresses)
        {
            foreach (SpeedAdress address in addresses)
            {
                var watch = Stopwatch.StartNew();
                try
                {
                    using (var client = new TcpClient())
                    {
                        address.isconn = client.ConnectAsync(address.IP, address.port).Wait(TimeoutMs) && client.Connected;
                    }
                }
                catch (System.Exception)
                {
                    address.isconn = false;
                }
                address.speed = watch.ElapsedMilliseconds;
            }
        }
    }
}
