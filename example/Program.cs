/*
 * The program prints two configuration values, falling back to "none" when they are missing. It
 * then runs a counting timer through one-second running, suspended and resumed phases before
 * stopping it. Next it prints every row of every sheet in the workbook named by the first
 * argument. Last, it hosts the client access policy service at the URL in the second argument
 * until Enter is pressed.
 */
using System;
using System.Configuration;
using System.Data;
using System.ServiceModel.Web;
using System.Threading;
using PrivaLin;
using PrivaLin.Web;

class Program
{
    static void Main(string[] args)
    {
        // Both arguments are needed: args[0] is the workbook path and args[1] is the base URL for
        // the policy host.
        if (args.Length < 2)
        {
            Console.WriteLine("usage: mono example.exe WORKBOOK URL");
            return;
        }
        Console.WriteLine("setting greeting: " + AppConfigurationManager.AppSeetings("greeting", "none"));
        // When no "main" entry exists, the fallback settings object itself comes back, so reading
        // ConnectionString does not hit null.
        Console.WriteLine("connection main: " + AppConfigurationManager.ConnectionString("main", new ConnectionStringSettings("main", "none")).ConnectionString);

        int ticks = 0;
        PrivaLin.Timer timer = new PrivaLin.Timer(() => Console.WriteLine("tick " + Interlocked.Increment(ref ticks)), 200);
        Thread.Sleep(1000);
        // No "tick" lines should appear during the following sleep.
        timer.Suspend();
        Console.WriteLine("suspended");
        Thread.Sleep(1000);
        timer.Resume();
        Console.WriteLine("resumed");
        Thread.Sleep(1000);
        timer.Stop();
        Console.WriteLine("stopped");

        using (ExcelUtility excel = new ExcelUtility(args[0]))
        {
            foreach (string sheet in excel.GetSheetNames())
            {
                Console.WriteLine("sheet " + sheet);
                foreach (DataRow row in excel.GetDataBySheet(sheet).Rows)
                {
                    Console.WriteLine("  " + string.Join(", ", row.ItemArray));
                }
            }
        }

        using (WebServiceHost host = new WebServiceHost(ClientAccessPolicy.Instance, new Uri(args[1])))
        {
            host.Open();
            Console.WriteLine("serving crossdomain.xml and clientaccesspolicy.xml at " + args[1] + "; press Enter to stop");
            Console.ReadLine();
        }
    }
}
