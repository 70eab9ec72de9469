/*
 * These xUnit tests check the fallback rules of AppConfigurationManager, the suspend, resume and
 * stop cycle of both timer classes, ExcelUtility reading book.xlsx from the test output folder,
 * and the policy host serving two files. They rely on configuration entries named "set", "blank",
 * "main" and "empty", and on book.xlsx, clientaccesspolicy.xml and crossdomain.xml beside the test
 * assembly. The timer checks use sleeps several times the 50 passed to the timers. They assert
 * only lower bounds or unchanged counts, never exact call numbers.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using System.Threading;
using PrivaLin;
using PrivaLin.Web;
using Xunit;

public class AppConfigurationManagerTests
{
    [Fact]
    public void AppSeetingsFallsBackOnlyForMissingOrBlankKeys()
    {
        Assert.Equal("value", AppConfigurationManager.AppSeetings("set", "default"));
        // This case differs from the missing one only if the test configuration defines "blank"
        // with an empty value.
        Assert.Equal("default", AppConfigurationManager.AppSeetings("blank", "default"));
        Assert.Equal("default", AppConfigurationManager.AppSeetings("missing", "default"));
    }

    [Fact]
    public void ConnectionStringFallsBackOnlyForMissingEntries()
    {
        ConnectionStringSettings fallback = new ConnectionStringSettings("fallback", "x");
        Assert.Equal("Data Source=main.db", AppConfigurationManager.ConnectionString("main", fallback).ConnectionString);
        // An entry whose connection string is empty still comes back instead of the fallback; its
        // Name shows which object was returned.
        Assert.Equal("empty", AppConfigurationManager.ConnectionString("empty", fallback).Name);
        Assert.Same(fallback, AppConfigurationManager.ConnectionString("missing", fallback));
    }
}

public class TimerTests
{
    [Fact]
    public void TimerPausesOnSuspendGoesOnAfterResumeAndEndsOnStop()
    {
        int calls = 0;
        string seen = null;
        Timer<string> timer = new Timer<string>(p => { seen = p; Interlocked.Increment(ref calls); }, "x", 50);
        try
        {
            Thread.Sleep(500);
            Assert.True(calls >= 2);
            Assert.Equal("x", seen);
            timer.Suspend();
            // This pause lets a callback already under way finish before the count is sampled; a
            // late tick would otherwise break the equality check below.
            Thread.Sleep(200);
            int suspended = calls;
            Thread.Sleep(500);
            Assert.Equal(suspended, calls);
            timer.Resume();
            Thread.Sleep(500);
            Assert.True(calls > suspended);
            timer.Stop();
            Thread.Sleep(200);
            int stopped = calls;
            Thread.Sleep(500);
            Assert.Equal(stopped, calls);
        }
        finally
        {
            // Stopping again here keeps a failed assertion from leaving the timer firing into
            // later tests, and it shows that a second Stop is harmless.
            timer.Stop();
        }
    }

    [Fact]
    public void TimerOnThreadPoolCallsBack()
    {
        int calls = 0;
        PrivaLin.Timer timer = new PrivaLin.Timer(() => Interlocked.Increment(ref calls), 50, "pool", true);
        Thread.Sleep(500);
        timer.Stop();
        Assert.True(calls >= 2);
    }
}

public class ExcelUtilityTests
{
    static readonly string Book = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "book.xlsx");

    [Fact]
    public void GetSheetNamesListsEverySheet()
    {
        using (ExcelUtility excel = new ExcelUtility(Book))
        {
            // Sheet names carry a trailing "$" and must come back in this order.
            Assert.Equal(new[] { "Fruit$", "Dates$" }, excel.GetSheetNames());
        }
    }

    [Fact]
    public void GetDataBySheetTakesColumnsFromTheHeaderRow()
    {
        using (ExcelUtility excel = new ExcelUtility(Book))
        {
            DataTable fruit = excel.GetDataBySheet(excel.GetSheetNames()[0]);
            Assert.Equal("ExcelTable", fruit.TableName);
            Assert.Equal(new[] { "Name", "Price" }, fruit.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { "Apple", 1.5 }, fruit.Rows[0].ItemArray);
            // Numeric cells arrive as double, so the expected price is 2.0, not the integer 2.
            Assert.Equal(new object[] { "Pear", 2.0 }, fruit.Rows[1].ItemArray);
            Assert.Equal(new DateTime(2026, 1, 2), excel.GetDataBySheet("Dates$").Rows[0]["Day"]);
        }
    }

    [Fact]
    public void UnknownSheetAndMissingFileThrow()
    {
        using (ExcelUtility excel = new ExcelUtility(Book))
        {
            Assert.Contains("Nope", Assert.ThrowsAny<Exception>(() => excel.GetDataBySheet("Nope$")).Message);
        }
        // The constructor must fail at once on a missing file, so the workbook is opened on
        // construction rather than on the first query.
        Assert.ThrowsAny<IOException>(() => new ExcelUtility("missing.xlsx"));
    }
}

public class ClientAccessPolicyTests
{
    [Fact]
    public void ServesBothPolicyFilesAtTheSiteRoot()
    {
        // Port 0 lets the operating system choose a free port, and the listener is stopped right
        // away so the host can bind it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        listener.Stop();
        using (WebServiceHost host = new WebServiceHost(ClientAccessPolicy.Instance, new Uri(url)))
        using (WebClient client = new WebClient())
        {
            host.Open();
            foreach (string file in new[] { "clientaccesspolicy.xml", "crossdomain.xml" })
            {
                // Each response must match the file of the same name beside the test assembly byte
                // for byte.
                Assert.Equal(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)), client.DownloadData(url + file));
            }
        }
    }
}
