/*
 * Starts the example driver for the scene named first on the command line, then hands it standard
 * input line by line. A false result from Driver.Execute ends the program at once; only the end of
 * input leads to ApplicationQuit.
 */
using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// dotnet run --project example -- &lt;SceneName&gt; [--data &lt;folder&gt;] [--testers], then input lines on standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Example <SceneName> [--data <folder>] [--testers]");
                return 1;
            }
            string dataPath = Path.GetFullPath("data");
            // Scanning starts at 1 because args[0] is the scene, and stops before the last
            // argument so that args[i + 1] exists. A trailing --data is ignored, and if --data
            // appears twice the later one wins.
            for (int i = 1; i < args.Length - 1; i++)
            {
                if (args[i] == "--data")
                {
                    dataPath = Path.GetFullPath(args[i + 1]);
                }
            }
            // A test of > 0 counts --testers anywhere after the scene name, but not when it is the
            // scene name itself.
            Driver.Start(args[0], dataPath, Array.IndexOf(args, "--testers") > 0);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Returning here exits with 0 without calling ApplicationQuit.
                if (!Driver.Execute(line))
                {
                    return 0;
                }
            }
            UnityEngine.EngineHost.ApplicationQuit();
            return 0;
        }
    }
}
