/*
 * Queries WMI for a system driver with a fixed name and builds a plain-text diagnostic report
 * about it. The report starts with a header, then gets one block per match with its state, status
 * and started flag, or a not-installed line when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;

namespace BrivaRia.Managers.Diagnostics;
public class SplitTunnelDriverManager
{
    static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
    public string GetDriverInfo()
    {
        Logger.Info("Checking CalvelixBypasser driver....");
        var messages = new List<string>();
        var diagnosticLog = new StringBuilder("*****CALVELIXBYPASSER DRIVER INFO*****\r\n");
        try
        {
            var query = new WqlObjectQuery("SELECT * FROM Win32_SystemDriver WHERE Name = 'CalvelixBypasser'");
            using (var searcher = new ManagementObjectSearcher(query))
            {
                foreach (var obj in searcher.Get())
                {
                    var name = obj["Name"] as string;
                    // Entries without a string Name are skipped, so they don't count toward the
                    // installed check below.
                    if (name == null) continue;
                    var state = obj["State"] as string;
                    var status = obj["Status"] as string;
                    // Started is read as nullable, so a missing value prints as empty text.
                    bool? started = obj["Started"] as bool?;
                    messages.Add($"{name} driver is installed\r\nState: {state}\r\nStatus: {status}\r\nStarted: {started}");
                }
            }
            if (messages.Count == 0)
            {
                diagnosticLog.AppendLine("CalvelixBypasser driver not installed");
                return diagnosticLog.ToString();
            }
            diagnosticLog.AppendLine(string.Join(Environment.NewLine, messages));
        }
        catch (Exception ex)
        {
            // No exception escapes, and the caller still gets whatever report text was built, at
            // least the header.
            Logger.Error(ex, "Couldn't fetch driver info");
        }
        return diagnosticLog.ToString();
    }
}
