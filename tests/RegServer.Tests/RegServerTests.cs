/*
 * Runs the RegServer executable from the test output directory as a child process with a server
 * name and a switch, then checks its captured standard output. The tests that use the shared
 * server.exe.reg file delete it first, so they start from a known state.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace RegServer.Tests
{
  public class RegServerTests
  {
    static readonly string path = AppContext.BaseDirectory;
    static readonly string regFile = Path.Combine(path, "server.exe.reg");

    static string Run(string server, string option)
    {
      ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(path, "RegServer"), new[] { server, option })
      {
        RedirectStandardInput = true,
        RedirectStandardOutput = true
      };
      using (Process process = Process.Start(startInfo))
      {
        // Closing input means any read of a key ends at once instead of waiting.
        process.StandardInput.Close();
        // Reading all output before WaitForExit keeps the child from blocking on a full output
        // pipe.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
      }
    }

    [Fact]
    public void RegisterThenUnregister()
    {
      File.Delete(regFile);
      Assert.Equal("", Run("server", "/RegServer"));
      Assert.True(File.Exists(regFile));
      Assert.Equal("", Run("server", "-unregserver"));
      Assert.False(File.Exists(regFile));
    }

    [Fact]
    public void FailedServerGivesHexErrorCode()
    {
      File.Delete(regFile);
      // With no registration file, unregistering fails, and the expected text shows error code 1
      // as 0x1.
      Assert.StartsWith("Server execution failed with error 0x1\n", Run("server", "-unregserver"));
    }

    [Fact]
    public void ServiceStillRunningAfterWait()
    {
      Assert.StartsWith("Server still executing.\n", Run("server", "-service"));
    }

    [Fact]
    public void UnknownSwitch()
    {
      Assert.Equal("-install is not a known parameter.\nClick ENTER to exit\n", Run("server", "-install"));
    }

    [Fact]
    public void MissingServer()
    {
      // The name "nothere" is expected to be reported with ".exe" added, under the test directory.
      Assert.StartsWith(Path.Combine(path, "nothere.exe") + " does not exist.\n", Run("nothere", "-regserver"));
    }
  }
}
