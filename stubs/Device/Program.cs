// Runs the app on the device: prints the first screen, then reads one command a line from standard input
// and prints the screen after each (see Device.Run for the commands).
using System;
using System.Text;

namespace AndroidDevice
{
    static class Program
    {
        static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            var device = new Device();
            Console.Write(device.Start());
            string line;
            while (!device.Quit && (line = Console.ReadLine()) != null)
            {
                if (Console.IsInputRedirected)
                    Console.WriteLine("> " + line);
                Console.Write(device.Run(line));
            }
        }
    }
}
