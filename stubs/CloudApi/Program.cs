// Starts the cloud API stand-in: mono SELDELOR.Stubs.CloudApi.exe <prefix, e.g. http://127.0.0.1:8095/> <data file>
using System;
using System.Threading;

namespace Stubs.CloudApi
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (new CloudApiServer(args[0], args[1]))
            {
                Console.WriteLine($"Cloud API stand-in on {args[0]}, data {args[1]}");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
