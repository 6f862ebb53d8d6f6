/*
 * Starts the server process once for the whole test collection, waits until its port accepts
 * connections, and kills it when the collection ends. It also signs users in and bounds waits for
 * hub events. SignIn writes process-wide static session state, which is why test parallelization
 * is disabled and every test class joins the "Server" collection.
 */
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LocalUpdater.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LaunchPad.Tests
{
    /// <summary>
    /// Starts the replacement server that the solution built (stubs/Server) on the loopback port
    /// that App.config names, and stops it after the tests.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process server;

        public ServerFixture()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Climbs from the test binary folder to the first folder holding the solution file, so
            // the server build is found from any output path.
            while (!File.Exists(Path.Combine(dir.FullName, "LaunchPad.sln")))
            {
                dir = dir.Parent;
            }
            string dll = Path.Combine(dir.FullName, "stubs", "Server", "bin", "Debug", "net10.0", "Server.dll");
            var uri = new Uri(GlobalVariable.serviceadress);
            // The server listens on the scheme, host and port of serviceadress, the same address
            // the client calls.
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {uri.GetLeftPart(UriPartial.Authority)} --NewestVersion 1.0.1")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Output is redirected and drained by an empty handler so the server never blocks on a
            // full pipe.
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            // 300 tries 100 ms apart give the server about 30 seconds to accept a TCP connection
            // before the constructor throws.
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    using (new TcpClient(uri.Host, uri.Port))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("the replacement server did not start");
        }

        public void Dispose()
        {
            if (!server.HasExited)
            {
                server.Kill();
            }
            // Waits at most 5000 ms whether the process was killed or had already exited.
            server.WaitForExit(5000);
        }

        /// <summary>
        /// Signs the user that the code names in and keeps the session as LoginUC does.
        /// </summary>
        public static async Task<UserDataModel> SignIn(string code)
        {
            // Token, user id and refresh token are static, so each SignIn switches every later API
            // call and hub connection to this user.
            LoginUserInfosDataModel login = await Api.Login(code);
            Tokken.Mytokken = "Bearer " + login.TokenData.accessToken;
            UserLogined.UserID = login.User.UserId;
            CurrentLoginInfo.RefreshToken = login.TokenData.refreshToken;
            return login.User;
        }

        public static ApiInterface Api => MyServiceProvider.GetService<ApiInterface>();

        /// <summary>
        /// Waits for a hub event, at most ten seconds.
        /// </summary>
        public static async Task<T> Within<T>(Task<T> task)
        {
            // If the 10-second delay finishes first, Assert.Same fails; otherwise awaiting the
            // task returns its result or rethrows its exception.
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(10000)));
            return await task;
        }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
