using System;
using System.IO;
using Xunit;

namespace VELDANIA.Tests.DirectorPlus
{
    /// <summary>
    /// Points the user's application-data folder (Mono reads XDG_CONFIG_HOME for it) at a fresh
    /// temporary folder for the Director Plus tests, so the program's settings file is written
    /// there and never to the real one. SystemConfiguration.Instance is loaded once per process,
    /// so every test that can reach it belongs to this collection.
    /// </summary>
    public sealed class DirectorPlusHome : IDisposable
    {
        private readonly string _previous = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "director-plus-" + Guid.NewGuid().ToString("N"));

        public DirectorPlusHome()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _previous);
            Directory.Delete(_folder, true);
        }
    }

    [CollectionDefinition("Director Plus")]
    public class DirectorPlusCollection : ICollectionFixture<DirectorPlusHome>
    {
    }
}
