using System;
using System.IO;
using Xunit;

// The program keeps its settings and engine state in statics: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TorbeRo.Tests
{
    /// <summary>
    /// Points the program's settings folder, home, cloud stand-in root and service addresses at a
    /// fresh folder of this test run before anything loads the settings. Every test class calls
    /// Init() first (in its constructor).
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "torbero-tests-" + Guid.NewGuid().ToString("N"));

        static TestEnv()
        {
            Directory.CreateDirectory(Root);
            Environment.SetEnvironmentVariable("HOME", Root);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
            Environment.SetEnvironmentVariable("TORBERO_CLOUD_ROOT", Path.Combine(Root, "cloud"));
            // Nothing listens here unless a test starts the stand-in server on it.
            Environment.SetEnvironmentVariable("TORBERO_SERVICES_URL", "http://127.0.0.1:" + FreePort());
        }

        public static void Init()
        {
        }

        public static string NewFolder(string name)
        {
            var path = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(path);
            return path;
        }

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
