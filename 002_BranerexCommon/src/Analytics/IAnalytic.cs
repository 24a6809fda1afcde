/*
 * An analytics sink with Init and Close, asynchronous reporting of named events (with optional
 * data) and exceptions, and a success flag from each report.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Branerex.Common.Analytics
{
    public interface IAnalytic
    {
        void Close();
        void Init();
        Task<bool> ReportEvent(string name);
        Task<bool> ReportEvent(string name, IDictionary<string, string> data);
        Task<bool> ReportEvent(string name, object data);
        Task<bool> ReportException(Exception exception, object data = null);
    }
}
