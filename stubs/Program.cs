// Starts the stand-ins on the addresses the example's settings name, until Enter is pressed or the process is stopped.
using System;
using System.Threading;

namespace VelteVo.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (new EwayGateway("http://localhost:18081/", "stand-in-key", "stand-in-password").Start())
            {
                Console.WriteLine("Stand-ins listening on localhost.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
