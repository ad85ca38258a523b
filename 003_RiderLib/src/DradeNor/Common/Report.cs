using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeNor.Common
{
    public class Report
    {
        public Report(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        /// <summary>
        /// One line per report, each behind the prefix; null reports give "".
        /// </summary>
        public static string CombinedMessage(IEnumerable<Report> reports, string prefix)
        {
            if (reports == null)
            {
                return "";
            }
            return string.Join(Environment.NewLine, reports.Select(r => prefix + r.Message));
        }
    }

    /// <summary>
    /// A report made from an exception that stopped an operation.
    /// </summary>
    public class CriticalReport : Report
    {
        public CriticalReport(Exception exception) : base(exception.Message)
        {
        }

        public static IEnumerable<Report> Single(Exception exception)
        {
            return new Report[] { new CriticalReport(exception) };
        }
    }

    public class ReportsEventArgs : EventArgs
    {
        public IEnumerable<Report> Reports { get; set; }
    }
}
