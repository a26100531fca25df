// The start's console: reads typed commands from standard input, one per line.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        using (var host = new GameHost(HostSettings.Parse(args)))
        {
            Console.WriteLine("ready");
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                var output = host.Execute(line);
                if (!string.IsNullOrEmpty(output))
                    Console.WriteLine(output);
            }
        }
        return 0;
    }
}
