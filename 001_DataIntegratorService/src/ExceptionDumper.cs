/*
 * Builds a multi-line text report of an exception for logging. The report has an optional title
 * banner, then a block of process and environment facts, then one section per exception, walking
 * the InnerException chain from the outermost. Reflection type-load and file-not-found exceptions
 * get extra details in their sections. Nothing is written anywhere; callers take the returned
 * string.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

internal static class ExceptionDumper
{
    /// <summary>
    /// A null or empty title omits the banner; a null ex yields only the environment block.
    /// </summary>
    public static string Dump(Exception ex, string title = null)
    {
        var sb = new StringBuilder(4096);

        if (!string.IsNullOrEmpty(title))
            sb.AppendLine("=== " + title + " ===");

        // Local time, not UTC, to the millisecond.
        sb.AppendLine("Timestamp: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        sb.AppendLine("Process: " + Process.GetCurrentProcess().ProcessName + " (PID " + Process.GetCurrentProcess().Id + ")");
        sb.AppendLine("User: " + Environment.UserDomainName + "\\" + Environment.UserName);
        sb.AppendLine("BaseDirectory: " + AppDomain.CurrentDomain.BaseDirectory);
        sb.AppendLine("CurrentDirectory: " + Environment.CurrentDirectory);
        sb.AppendLine("OS: " + Environment.OSVersion);
        sb.AppendLine(".NET: " + Environment.Version);
        sb.AppendLine();

        // depth numbers each section: 0 for ex itself, 1 for its InnerException, and so on. The
        // loop ends when the chain reaches null.
        int depth = 0;
        while (ex != null)
        {
            sb.AppendLine($"--- Exception[{depth}] ---");
            sb.AppendLine("Type: " + ex.GetType().FullName);
            sb.AppendLine("Message: " + ex.Message);
            // X8 pads to eight uppercase hex digits, so an HResult of -2147024894 prints as
            // 0x80070002.
            sb.AppendLine("HResult: 0x" + ex.HResult.ToString("X8"));
            sb.AppendLine("Source: " + ex.Source);
            sb.AppendLine("TargetSite: " + (ex.TargetSite != null ? ex.TargetSite.ToString() : "(null)"));
            sb.AppendLine("StackTrace:");
            sb.AppendLine(ex.StackTrace ?? "(null)");
            sb.AppendLine();

            // Special info for reflection type loading failure
            if (ex is ReflectionTypeLoadException rtle)
            {
                sb.AppendLine("ReflectionTypeLoadException.LoaderExceptions:");
                if (rtle.LoaderExceptions != null)
                {
                    foreach (var le in rtle.LoaderExceptions)
                    {
                        sb.AppendLine("  - " + (le == null ? "(null)" : le.ToString()));
                    }
                }
                sb.AppendLine();
            }

            // Special info for FileNotFoundException: fusion log
            if (ex is FileNotFoundException fnf)
            {
                sb.AppendLine("FileNotFoundException.FusionLog:");
                sb.AppendLine(fnf.FusionLog ?? "(null)");
                sb.AppendLine();
            }

            ex = ex.InnerException;
            depth++;
        }

        return sb.ToString();
    }
}
