/*
 * Reaches the high-score screen the way a player does: it starts a game, forces a score of 95000
 * and game over, then passes the game-over screen and the credits. The name is typed into the
 * window, and the score tables are read from HighScoreManager's private fields. The upload tests
 * point the process-wide WebRequest.DefaultWebProxy at a local port, served either by a Python
 * scoreboard stub or by nothing at all.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Carrion.MainStates;
using Xunit;

namespace Carrion.Tests
{
    /// <summary>
    /// The high-score screen after a game: name entry typed into the window, the saved tables, the upload.
    /// </summary>
    public class HighScoreTests
    {
        static HighScoreMode Mode { get { return HighScoreManager.Manager.Mode; } }

        static HighScoreTable[] Tables(string field)
        {
            return (HighScoreTable[])typeof(HighScoreManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(HighScoreManager.Manager);
        }

        static bool Lists(HighScoreTable table, string name)
        {
            return table.HighScores.Exists(e => e.Name == name);
        }

        /// <summary>Plays until the game is over, then goes through the game-over screen and the credits.</summary>
        static GameDriver ReachHighScores()
        {
            // The caller owns the returned driver and must dispose it.
            var g = new GameDriver();
            g.StartPlaying(0);
            CharacterManager.Player.Score = 95000;
            CharacterManager.bGameOver = true;
            Assert.True(g.StepUntil(() => g.Current is GameOverState, 10));
            Assert.True(g.StepUntil(() => g.Current is CreditsState, 400));
            g.Key("Escape");
            Assert.True(g.StepUntil(() => g.Current is HighScoreState, 10));
            Assert.Equal(HighScoreMode.InputName, Mode);
            return g;
        }

        static void EnterName(GameDriver g, string name)
        {
            // BackSpace erases the extra x, so the saved name is exactly the one given; Return
            // then moves on to the upload question.
            g.Type(name + "x");
            g.Key("BackSpace", "Return");
            Assert.Equal(HighScoreMode.AskToUpload, Mode);
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped at once, so the
            // port stays closed until something else opens it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        static void WaitForServer(int port)
        {
            // Tries up to 50 times, 100 ms apart, and returns either way, so a server that never
            // starts shows up as a later assertion failure.
            for (int i = 0; i < 50; i++)
            {
                try { new TcpClient("127.0.0.1", port).Close(); return; }
                catch (SocketException) { System.Threading.Thread.Sleep(100); }
            }
        }

        [Fact]
        public void ANameTypedInIsSavedAndReadBackNextTime()
        {
            // Deleting the saved file makes this run start from the default tables.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content/Data2.dat"));
            using (var g = ReachHighScores())
            {
                EnterName(g, "Herb");
                Assert.True(Lists(Tables("Tables")[0], "Herb"));
                int[] places = (int[])typeof(HighScoreManager).GetField("OnlinePlayerPlace", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(HighScoreManager.Manager);
                Assert.Equal(2, places[(int)ScoreTables.Highscore]); // after the default 100000, so the second row is lit
                // Answering n declines the upload and goes to cycling the local tables; Escape
                // there ends the program.
                g.Type("n");
                Assert.Equal(HighScoreMode.Cycle, Mode);
                g.Key("Escape");
                Assert.True(g.Exited);
            }
            // A second game in the same process finds Herb, read back from what the first game
            // saved.
            using (var g = ReachHighScores())
            {
                Assert.True(Lists(Tables("Tables")[0], "Herb"));
            }
        }

        [Fact]
        public void AnUploadFillsTheWorldTablesFromTheServer()
        {
            int port = FreePort();
            // The stub server lies five folders above the test binaries' folder and takes the port
            // as its argument.
            string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/HighScoreServer/highscore_server.py"));
            using (Process p = Process.Start(new ProcessStartInfo("python3", server + " " + port) { UseShellExecute = false }))
            {
                try
                {
                    WaitForServer(port);
                    // As http_proxy does for the program: the scoreboard's URL is reached through this machine.
                    WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
                    using (var g = ReachHighScores())
                    {
                        EnterName(g, "Ygor");
                        g.Type("y");
                        Assert.True(g.StepUntil(() => Mode == HighScoreMode.CycleOnline, 60));
                        Assert.True(Lists(Tables("TablesOnline")[0], "Ygor"));
                    }
                }
                finally
                {
                    // Kills the server even when an assertion throws.
                    p.Kill();
                }
            }
        }

        [Fact]
        public void AFailedUploadFallsBackToTheLocalTables()
        {
            // Nothing listens on this port, so the upload fails and within five frames the screen
            // is back to cycling the local tables.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", FreePort());
            using (var g = ReachHighScores())
            {
                EnterName(g, "Igor");
                g.Type("y");
                g.Step(5);
                Assert.Equal(HighScoreMode.Cycle, Mode);
            }
        }
    }
}
