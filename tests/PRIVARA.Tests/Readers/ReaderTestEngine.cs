using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using PRIVARA.Common.UnityLogger;
using PRIVARA.Common.UnitySettings;
using PRIVARA.Common.UnityUISystem.Core;
using PRIVARA.iBook;
using PRIVARA.iBook.Client.Networking;
using Servers;
using UnityEngine;

namespace PRIVARA.Tests
{
    /// <summary>
    /// A fresh engine with the start's logger, UI root and audio, and the readers read afresh from the
    /// test's own preferences; prefabs are built under an inactive holder.
    /// </summary>
    public abstract class ReaderTestEngine : TestEngine
    {
        /// <summary>
        /// One account server for the whole run, since UriBuilder reads its address once per process.
        /// </summary>
        private static readonly Lazy<int> AccountServerPort = new Lazy<int>(() =>
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            new StandInServer(port, new GateKeeper()).Start();
            return port;
        });

        private readonly GameObject _prefabs = new GameObject("Prefabs") { layer = 5 };

        protected ReaderTestEngine()
        {
            string shipped = File.ReadAllText(Path.Combine(Resources.Folder, PRIVARASettings.SETTINGS_FILE));
            File.WriteAllText(Path.Combine(Engine.DataFolder, PRIVARASettings.SETTINGS_FILE), shipped
                .Replace("127.0.0.1:8765/gatekeeper", "127.0.0.1:" + AccountServerPort.Value + "/gatekeeper"));
            _prefabs.SetActive(false);
            new GameObject("Bootstrap").AddComponent<PRIVARADebug>();
            Program.CreateUIRoot();
            Program.CreateAudioController();
            Restart();
            typeof(NewAccountSession).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// What a new start of the app knows: the stored readers, no reader chosen, no log-in.
        /// </summary>
        protected static void Restart()
        {
            foreach (string field in new[] { "_readers", "_guestReader", "_currentReader" })
            {
                typeof(ReaderManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            ReaderManager.CurrentConnection = new MasterConnection();
        }

        /// <summary>A view's prefab with a button for each command of its view model.</summary>
        protected UISystemObject Prefab(string name, params string[] commands)
        {
            var root = UITests.Child(_prefabs, name, Vector3.zero, typeof(UIPanel), typeof(NguiDataContext));
            for (int i = 0; i < commands.Length; i++)
            {
                UITests.Button(root.transform, commands[i], new Vector3(i * 100f - 300f, -200f), commands[i]);
            }
            return root.AddComponent<UISystemObject>();
        }

        /// <summary>A person taps the button of the command on the shown view.</summary>
        protected static void Click(UIObjectInstance view, string command)
        {
            UITests.Tap(view.UIObject.transform.Find(command).gameObject);
        }

        protected static void FramesUntil(Func<bool> done)
        {
            RemoteLogTests.FramesUntil(done);
        }
    }
}
