using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PRIVARA.Common.UnitySettings;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIVARA.Tests
{
    /// <summary>
    /// Starts each test from an empty engine with its own data folder and settings read afresh.
    /// </summary>
    public abstract class TestEngine : IDisposable
    {
        private readonly TextWriter _console = Console.Out;

        protected readonly StringWriter Output = new StringWriter();

        protected TestEngine()
        {
            Engine.DataFolder = Directory.CreateTempSubdirectory("privara").FullName;
            Engine.Reset();
            typeof(PRIVARASettings).GetField("_settingsParser", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Console.SetOut(Output);
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on.</summary>
        protected static int FreePort()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step();
            }
        }

        /// <summary>The stand-in server with these parts, started on a free loopback port.</summary>
        protected static StandInServer StartServer(params IServerPart[] parts)
        {
            var server = new StandInServer(FreePort(), parts);
            server.Start();
            return server;
        }

        /// <summary>The shipped settings with each text replaced by the one after it, in the data folder, where they replace the shipped ones.</summary>
        protected static void WriteSettings(params string[] replacements)
        {
            string settings = File.ReadAllText(Path.Combine(Resources.Folder, PRIVARASettings.SETTINGS_FILE));
            for (int i = 0; i + 1 < replacements.Length; i += 2)
            {
                settings = settings.Replace(replacements[i], replacements[i + 1]);
            }

            File.WriteAllText(Path.Combine(Engine.DataFolder, PRIVARASettings.SETTINGS_FILE), settings);
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            Console.SetOut(_console);
        }
    }
}
