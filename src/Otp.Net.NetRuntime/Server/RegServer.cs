/*
 * Launches a sibling server executable with a registration or service switch, passed through
 * unchanged, and reports failures on the console. Main resolves the executable name, checks the
 * switch against a fixed list, then waits briefly for the child; each failure path keeps the
 * console open until ENTER is pressed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;

namespace RegServer
{
  [RegistryPermission(SecurityAction.Demand,Unrestricted=true)]
  class Program
  {
    static void Main(string[] args)
    {
      // args[0] : name of the server EXE file, looked up in the directory of this program
      // args[1] : switch passed to the server, e.g. "-regserver", "-unregserver" or "-service" (also with "/")

      FileInfo programInfo = new FileInfo(Process.GetCurrentProcess().MainModule.FileName);
      string path = programInfo.DirectoryName;
      // Any directory and extension in args[0] are dropped, so "sub\Srv.dll" becomes "Srv.exe" in
      // this program's own directory.
      string fileToRun = Path.Combine(path, Path.ChangeExtension(Path.GetFileNameWithoutExtension(args[0]), ".exe"));
      if (File.Exists(fileToRun))
      {
        // Matching is case-insensitive and by prefix, so "/RegServer" and "-serviceX" both pass.
        if (args[1].ToLower().StartsWith("-regserver") || args[1].ToLower().StartsWith("-unregserver") || args[1].ToLower().StartsWith("-service") || args[1].ToLower().StartsWith("/regserver") || args[1].ToLower().StartsWith("/unregserver") || args[1].ToLower().StartsWith("/service"))
        {
          ProcessStartInfo startInfo = new ProcessStartInfo(fileToRun, args[1])
          {
            WorkingDirectory = path
          };
          Process process = Process.Start(startInfo);
          // Waits at most ten seconds, and a slower child is left running.
          process.WaitForExit(10000);
          if (process.HasExited)
          {
            if (process.ExitCode != 0)
            {
              // A nonzero exit code prints in hex, so 5 shows as "0x5".
              Console.WriteLine("Server execution failed with error 0x" + process.ExitCode.ToString("X"));
              Console.WriteLine("Click ENTER to exit");
              Console.ReadLine();
            }
          }
          else
          {
            Console.WriteLine("Server still executing.");
            Console.WriteLine("Click ENTER to exit");
            Console.ReadLine();
          }
        }
        else
        {
          Console.WriteLine(args[1] + " is not a known parameter.");
          Console.WriteLine("Click ENTER to exit");
          Console.ReadLine();
        }
      }
      else
      {
        Console.WriteLine(fileToRun + " does not exist.");
        Console.WriteLine("Click ENTER to exit");
        Console.ReadLine();
      }
    }
  }
}
