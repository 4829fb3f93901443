/*
 * Exercises core services from inside the test engine: analytics sessions and events, the HTTP
 * client's promises against a local HttpListener, a data holder of ScriptableObject items, and
 * preferences storage across an engine reset. Analytics calls are checked only through the lines
 * they write to the captured Output. The HTTP test runs its own server thread and pumps
 * Engine.Step until the promises settle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PRIVARA.Common.BI;
using PRIVARA.Common.HTTP;
using PRIVARA.Common.HTTP.uPromise;
using PRIVARA.Common.Storage;
using PRIVARA.Common.UnityHelpers;
using PRIVARA.Common.UnitySettings;
using UnityEngine;
using Xunit;

namespace PRIVARA.Tests
{
    /// <summary>
    /// Item type for the DataHolder test: IIntID reads and writes the public id field, and Title
    /// exposes the serialized private title.
    /// </summary>
    public class TestItem : ScriptableObject, IIntID
    {
        public int id;
        [SerializeField] private string title;

        public string Title { get { return title; } }
        public int GetID() { return id; }
        public void SetID(int id) { this.id = id; }
    }

    public class Greeting
    {
        public string Text;
    }

    public class CoreTests : TestEngine
    {
        [Fact]
        public void BISessionAndEventsReachTheAnalyticsService()
        {
            Assert.True(TRCBI.StartSession());
            TRCBI.SendPageTransition("Page1", "Page2", 50f, 3, 12);
            TRCBI.StopSession();

            // Analytics calls are seen only through the lines they write to the captured output,
            // so every check is a substring of those lines, including a JSON fragment of the
            // event's data.
            string log = Output.ToString();
            Assert.Contains("Kontagent: startSession", log);
            Assert.Contains("Kontagent: customEvent PageTransition", log);
            Assert.Contains("\"ToPageName\":\"Page2\"", log);
            Assert.Contains("Kontagent: stopSession", log);
        }

        [Fact]
        public void NothingIsSentWithBIDisabled()
        {
            // The settings file in the engine's data folder is written before any BI call, so the
            // disabled flag is in force from the first session attempt and later sends write
            // nothing.
            File.WriteAllText(Path.Combine(Engine.DataFolder, PRIVARASettings.SETTINGS_FILE), "BIIsEnabled false\n");

            Assert.False(TRCBI.StartSession());
            TRCBI.SendGamePlayed("Puzzle", 1);

            Assert.DoesNotContain("Kontagent", Output.ToString());
        }

        [Fact]
        public void InvalidEventNameIsNotSent()
        {
            TRCBI.SendCustomEvent("Not valid!", 0);

            Assert.DoesNotContain("Kontagent", Output.ToString());
        }

        [Fact]
        public void HttpClientResolvesWithTheBodyAndRejectsAClientError()
        {
            // A TcpListener on port 0 lets the system pick a free loopback port; it is stopped at
            // once so HttpListener can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var server = new HttpListener();
            server.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            server.Start();
            // GetContext blocks, so Serve runs on a pool thread; server.Stop at the end of the
            // test makes it throw and the loop return.
            Task.Run(() => Serve(server));
            string url = string.Format("http://127.0.0.1:{0}/", port);

            var got = HTTPClient.Get<Greeting>(url + "hello");
            var posted = HTTPClient.Post<Greeting, Greeting>(url + "echo", new Greeting { Text = "sent" });
            var missing = HTTPClient.Get<Greeting>(url + "missing");
            HttpStatusCode missingStatus = 0;
            missing.Fail(x => missingStatus = x.StatusCode);
            // Pumps engine frames with a 10 ms pause until no promise is still Pending, giving up
            // after 300 rounds (about three seconds) so a request that never settles makes the
            // asserts fail instead of hanging the test.
            for (int i = 0; i < 300 && new[] { got.State, posted.State, missing.State }.Contains(PromiseState.Pending); i++)
            {
                Engine.Step();
                System.Threading.Thread.Sleep(10);
            }

            server.Stop();
            string gotText = null, postedText = null;
            // Done is attached only after the loop, so the asserts depend on a settled promise
            // running a newly added callback straight away.
            got.Done(x => gotText = x.Content.Text);
            posted.Done(x => postedText = x.Content.Text);
            Assert.Equal("hi", gotText);
            Assert.Equal("sent", postedText);
            Assert.Equal(HttpStatusCode.NotFound, missingStatus);
        }

        /// <summary>
        /// Answers one request per pass until the listener stops; the status code is set before the
        /// body is written because an HttpListenerResponse sends its headers with the first write.
        /// </summary>
        private static void Serve(HttpListener server)
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = server.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }

                string path = context.Request.Url.AbsolutePath;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                string answer = path == "/hello" ? "{\"Text\":\"hi\"}" : path == "/echo" ? body : "{}";
                context.Response.StatusCode = path == "/missing" ? 404 : 200;
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        [Fact]
        public void DataHolderLoadsItsItemsFromResources()
        {
            var holder = new DataHolder<TestItem>(new ClassInfo { subAssetFolderName = "TestItems" });

            Assert.Equal("Shield", holder.Get("Shield").Title);
            // Get already found Shield before this explicit load, and the count must still be 2,
            // so loading again must not duplicate entries.
            holder.LoadFromLocalAssets();

            Assert.Equal(2, holder.Count);
            Assert.Equal("Sword", holder.GetByID(1).Title);
            Assert.Null(holder.Get("Bow"));
        }

        [Fact]
        public void PreferencesStorageKeepsAValueAcrossAReload()
        {
            new PreferencesStorage().Set("ReaderName", "Ada");
            // Engine.Reset between Set and Get, with a new PreferencesStorage each time, checks
            // that the value was persisted rather than held in an instance.
            Engine.Reset();

            Assert.Equal("Ada", new PreferencesStorage().Get("ReaderName"));
            new PreferencesStorage().Remove("ReaderName");
            // After Remove a missing key reads as string.Empty, not null.
            Assert.Equal(string.Empty, new PreferencesStorage().Get("ReaderName"));
        }
    }
}
