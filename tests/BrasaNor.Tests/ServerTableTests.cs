using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace BrasaNor.Tests
{
    /// <summary>
    /// GetAdDataFromSever through the real HttpTool and the config server stand-in on this machine.
    /// </summary>
    public class ServerTableTests
    {
        [Fact]
        public void ServerTablesAreUsedWhenTheVersionGatePasses()
        {
            var ads = Host.Start(false);
            using (Serve(ads, "9,1"))
            {
                GetTables(ads);
            }
            Assert.NotNull(ads.GetScene("srv_level_end"));
            Assert.Null(ads.GetScene("level_end"));

            var shown = 0;
            ads.LoadAds("srv_level_end", false);
            Host.Frames(1);
            ads.ShowAds("srv_level_end", (success, unit) => shown = unit.AdsUnitsData.id);
            Assert.Equal(21, shown);
        }

        [Fact]
        public void TwoAsksAtOnceGetTheTablesAndEachRequestStopsItsOwnTimeout()
        {
            var ads = Host.Start(false);
            string log;
            using (Serve(ads, "9,1"))
            {
                ads.GetAdDataFromSever();
                // Asked again before the first answer; once both answers are in, 20 s later no
                // timeout is left running.
                log = Host.Log(() =>
                {
                    GetTables(ads);
                    Thread.Sleep(1000);
                    Host.Frames(40);
                });
            }
            Assert.NotNull(ads.GetScene("srv_level_end"));
            Assert.DoesNotContain("OnTimeOut", log);
        }

        [Fact]
        public void ASuccessCallbackThatPostsAgainGetsItsOwnAnswer()
        {
            var ads = Host.Start(false);
            var answers = 0;
            using (Serve(ads, "9,1"))
            {
                var server = Setting(ads).mainServer;
                HttpTool.Instance.Post(server, "advertisA", "gameId=2001&table=5", null,
                    data => HttpTool.Instance.Post(server, "advertisA", "gameId=2001&table=5", null, more => answers++));
                StepUntil(() => answers > 0);
            }
            Assert.Equal(1, answers);
        }

        [Fact]
        public void AVersionOutsideTheGateGivesTheBundledTables()
        {
            // The bundled version is 3: "a,b" passes for a > 3 >= b.
            var ads = Host.Start(false);
            using (Serve(ads, "3,1"))
            {
                GetTables(ads);
            }
            Assert.NotNull(ads.GetScene("level_end"));
            Assert.Null(ads.GetScene("srv_level_end"));
        }

        [Fact]
        public void TwoFailedPostsFallBackToTheBundledTables()
        {
            // The server answers resultCode 0 for a game it has no tables for.
            var ads = Host.Start(false);
            string log;
            using (Serve(ads, "9,1"))
            {
                Setting(ads).appID = "9999";
                log = Host.Log(() => GetTables(ads));
            }
            Assert.Equal(2, Regex.Matches(log, "HttpError").Count);
            Assert.NotNull(ads.GetScene("level_end"));

            // No server at all.
            ads = Host.Start(false);
            Setting(ads).mainServer = "http://127.0.0.1:" + FreePort();
            log = Host.Log(() =>
            {
                GetTables(ads);
                Host.Frames(40);
            });
            Assert.Equal(2, Regex.Matches(log, "HttpError").Count);
            Assert.NotNull(ads.GetScene("level_end"));
            // Both failed requests have stopped their timeouts.
            Assert.DoesNotContain("OnTimeOut", log);
        }

        private static AdsSettingData Setting(AdsGroupController ads)
        {
            return (AdsSettingData)Host.Private(ads, "_adsSetting");
        }

        /// <summary>
        /// A config server on a free port with the sample tables under the given version, and the
        /// settings pointed at it.
        /// </summary>
        private static IDisposable Serve(AdsGroupController ads, string version)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var tables = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "2001.json")));
            tables["version"] = version;
            File.WriteAllText(Path.Combine(folder, Setting(ads).appID + ".json"), tables.ToString());
            var port = FreePort();
            Setting(ads).mainServer = "http://127.0.0.1:" + port;
            return new ConfigServer(port, folder);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Steps frames, up to 10 s of real time, until done; the answers come on the network's
        /// threads.
        /// </summary>
        private static void StepUntil(Func<bool> done)
        {
            for (var i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(100);
                PlayerLoop.Step(0.5f);
            }
        }

        /// <summary>
        /// Asks for the tables and steps frames until they are built.
        /// </summary>
        private static void GetTables(AdsGroupController ads)
        {
            ads.GetAdDataFromSever();
            StepUntil(ads.IsInitComplete);
            Assert.True(ads.IsInitComplete());
            // The tables are built just after IsInitComplete turns true.
            Thread.Sleep(100);
        }
    }
}
