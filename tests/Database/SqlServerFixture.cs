/*
 * Starts one database server process for the whole test run and hands its connection string to
 * test classes. The constructor steps run in order: compile the Java sources into a temporary
 * folder, pick a loopback port, start java with the H2 jar, wait until the port accepts
 * connections, register the AutoMapper maps, and only then expose ConnectionString. Output from
 * both child processes is gathered into one buffer that failure messages include. Dispose undoes
 * all of this.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests.Database
{
    /// <summary>
    /// The SQL Server replacement (stubs/SqlServer) for the whole test run: compiled with javac,
    /// started on a free loopback port with Database/ and the shared seed data tests/data/*.sql
    /// loaded, and stopped when the run ends. Test classes join it with [Collection("db")].
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        /// <summary>
        /// The H2 jar is on the classpath both for compiling and for running the server.
        /// </summary>
        const string H2 = "/usr/share/java/h2.jar";
        readonly Process server;
        readonly StringBuilder output = new StringBuilder();
        /// <summary>
        /// A unique temp folder per run, so parallel runs don't overwrite each other's classes; it
        /// is deleted in Dispose.
        /// </summary>
        readonly string classes = Path.Combine(Path.GetTempPath(), "sqlserver-" + Guid.NewGuid().ToString("N"));

        public static string RepoRoot { get; } = FindRepoRoot();

        public string ConnectionString { get; }

        public SqlServerFixture()
        {
            Directory.CreateDirectory(classes);
            var sources = Directory.GetFiles(Path.Combine(RepoRoot, "stubs", "SqlServer"), "*.java").Select(Quote);
            using (var javac = Start("javac", $"-nowarn -encoding UTF-8 -cp {H2} -d {Quote(classes)} {string.Join(" ", sources)}"))
            {
                javac.WaitForExit();
                // A compile error fails the whole fixture, with javac's output attached.
                if (javac.ExitCode != 0)
                    throw new InvalidOperationException("javac failed:\n" + output);
            }
            int port = FreePort();
            // The server gets the port, the Database folder and tests/data as arguments; the
            // classpath uses ':' as the separator.
            server = Start("java", $"-cp {Quote(classes + ":" + H2)} SqlServer {port} "
                + Quote(Path.Combine(RepoRoot, "Database")) + " " + Quote(Path.Combine(RepoRoot, "tests", "data")));
            WaitUntilListening(port);
            Mapping.Init();
            // Set last, after the server listens and the maps are registered.
            ConnectionString = $"Data Source=127.0.0.1,{port};Initial Catalog=HRWorkflow;User ID=sa;Password=test;";
        }

        public void Dispose()
        {
            // Drops pooled connections before the server goes away.
            System.Data.SqlClient.SqlConnection.ClearAllPools();
            // Kill throws on a process that has already exited, so it is only called while the
            // server runs.
            if (!server.HasExited)
                server.Kill();
            server.WaitForExit();
            server.Dispose();
            Directory.Delete(classes, true);
        }

        /// <summary>The folder of HRWorkflow.sln above the test assembly (its original place, not a shadow copy).</summary>
        static string FindRepoRoot()
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(SqlServerFixture).Assembly.CodeBase).LocalPath));
            // Walks up parent folders until one holds HRWorkflow.sln.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "HRWorkflow.sln")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new InvalidOperationException("HRWorkflow.sln not found above the test assembly");
        }

        static string Quote(string s) => "\"" + s + "\"";

        Process Start(string file, string args)
        {
            var p = new Process
            {
                StartInfo = new ProcessStartInfo(file, args)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                }
            };
            // The handlers run on other threads, hence the lock. The final null Data of each
            // stream adds an empty line.
            p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            p.Start();
            // Asynchronous reading keeps a full pipe from blocking the child process.
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            return p;
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free port, which is read back and then released for the
            // server to bind.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The server opens its port once the scripts are loaded; a script error ends it.</summary>
        void WaitUntilListening(int port)
        {
            // Retries every 100 ms for up to 60 seconds.
            for (var until = DateTime.UtcNow.AddSeconds(60); DateTime.UtcNow < until; Thread.Sleep(100))
            {
                // Stops waiting as soon as the server process has died, for example from a script
                // error.
                if (server.HasExited)
                    break;
                try
                {
                    using (var c = new TcpClient())
                    {
                        c.Connect(IPAddress.Loopback, port);
                        return;
                    }
                }
                catch (SocketException)
                {
                }
            }
            // Reached on timeout or early exit, with the server's output attached.
            throw new InvalidOperationException("the SQL Server replacement did not start:\n" + output);
        }
    }

    /// <summary>
    /// Binds the "db" name to one shared SqlServerFixture instance for all classes in the
    /// collection.
    /// </summary>
    [CollectionDefinition("db")]
    public class DatabaseCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}
