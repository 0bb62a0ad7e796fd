/*
 * Runs SqlServerInformation against a TDS server process that each test starts on a loopback port
 * and kills on dispose. The constructor picks the port, launches TdsServer.exe from the test
 * assembly's folder under mono, and waits for its first output line before any test connects. The
 * tests cover both constructors, a login without DBCC rights and a port with no listener.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SystemInfo;
using Xunit;

/// <summary>SqlServerInformation against the SQL Server stand-in, started on a free loopback port.</summary>
public class SqlServerTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own port, chosen before the server starts.
    /// </summary>
    private readonly int port = FreePort();
    private readonly Process server;

    public SqlServerTests()
    {
        string exe = Path.Combine(Path.GetDirectoryName(typeof(SqlServerTests).Assembly.Location), "TdsServer.exe");
        server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
        // Blocks until the server writes a line so that connections don't race its startup; the
        // line's text is ignored.
        server.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        server.Kill();
        server.WaitForExit();
    }

    /// <summary>
    /// Binding port 0 lets the OS assign a free loopback port, which is then released; another
    /// process could still take it before the server binds.
    /// </summary>
    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }

    [Fact]
    public void BothConstructorsReadNameVersionAndConcurrencyStatistics()
    {
        foreach (SqlServerInformation info in new[] {
            new SqlServerInformation("Server=127.0.0.1," + port + ";User Id=sa;Password=secret;Database=master"),
            new SqlServerInformation("master", "127.0.0.1," + port, "sa", "se;cret=1") })
        {
            Assert.Equal("SQL Server stand-in", info.DBMSName);
            Assert.Equal("SQL Server stand-in - 1.0 (TDS 7.4)\nAnswers sp_server_info and DBCC CONCURRENCYVIOLATION\r\nListening on 127.0.0.1\r", info.DBMSVersion);
            Assert.True(info.SqlMSDEStatsValid);
            Assert.Contains("Batches by open connections since", info.SqlMSDEConcurrencyViolationStats);
            Assert.Contains("\r\n", info.SqlMSDEConcurrencyViolationStats);
            Assert.Contains("DBCC execution completed.", info.LastMessage);
            // A successful run still leaves entries in Errors beside the DBCC completion message.
            Assert.NotEmpty(info.Errors);
        }
    }

    [Fact]
    public void ALoginWithoutTheRightsForDbccLeavesTheStatisticsNotAvailable()
    {
        SqlServerInformation info = new SqlServerInformation("master", "127.0.0.1," + port, "reader", "secret");
        Assert.Equal("SQL Server stand-in", info.DBMSName);
        Assert.False(info.SqlMSDEStatsValid);
        Assert.Equal("MSDE Concurrency Violation statistics not available.", info.SqlMSDEConcurrencyViolationStats);
    }

    [Fact]
    public void WithNoServerOnThePortTheSqlExceptionLeavesTheConstructor()
    {
        // A fresh free port has no listener, so the connect fails within five seconds and the
        // SqlException escapes the constructor.
        Assert.Throws<SqlException>(() => new SqlServerInformation("Server=127.0.0.1," + FreePort() + ";User Id=sa;Password=secret;Connect Timeout=5"));
    }
}
