// Stand-in for the app that serves the app service: `AppServiceHost <AppServiceName> <PackageFamilyName>`
// serves its named pipe, one connection after another, and prints each message line it receives.
using System;
using System.IO;
using System.IO.Pipes;

namespace AppServiceHost
{
    class Program
    {
        static void Main(string[] args)
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(args[1] + "." + args[0]))
                using (var reader = new StreamReader(pipe))
                {
                    pipe.WaitForConnection();
                    for (string line; (line = reader.ReadLine()) != null;)
                    {
                        Console.WriteLine(line);
                    }
                }
            }
        }
    }
}
