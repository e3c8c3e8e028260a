/*
 * Collects a support report (contact email and name, a description, and whether to attach logs)
 * and sends it to the ReportIssue web service on a BackgroundWorker thread. SubmitAsync can build
 * a diagnostics archive and base64-encode it, then calls SubmitNotRegistered4 with product,
 * machine and license identifiers. The worker never throws: cancellation and failure are stored as
 * an exception in the worker's Result. The completion handler turns that Result into
 * ReportSubmittedEventArgs for the Completed subscribers. Cancel raises a flag that the worker
 * checks between steps, and subscribers are added and removed through compare-and-swap loops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;

using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.WebServices;

public class IssueReporter
{
    /// <summary>
    /// Created on the worker thread by the first submit and reused by later submits on this
    /// instance.
    /// </summary>
    private ReportIssue m_service;
    /// <summary>
    /// Read by the worker after the archive is built and again just before the service call.
    /// </summary>
    private bool m_Cancelled;
    private readonly ICancellableOperation m_IssueNetworkHandler = new CancellableOperation();
    private EventHandler<ReportSubmittedEventArgs> m_Completed;

    private bool m_IsEnabled;
    private string m_ContactEmail;
    private string m_ContactName;
    private string m_IssueDescription;
    private bool m_IncludeLogs;

    public bool GetIsEnabled()
    {
        return m_IsEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        m_IsEnabled = value;
    }

    public string GetContactEmail()
    {
        return m_ContactEmail;
    }

    public void SetContactEmail(string value)
    {
        m_ContactEmail = value;
    }

    public string GetContactName()
    {
        return m_ContactName;
    }

    public void SetContactName(string value)
    {
        m_ContactName = value;
    }

    public string GetIssueDescription()
    {
        return m_IssueDescription;
    }

    public void SetIssueDescription(string value)
    {
        m_IssueDescription = value;
    }

    public bool GetIncludeLogs()
    {
        return m_IncludeLogs;
    }

    public void SetIncludeLogs(bool value)
    {
        m_IncludeLogs = value;
    }

    public void SubmitAsync()
    {
        // The flag is cleared first so that a Cancel left over from an earlier submit does not
        // abort this one.
        m_Cancelled = false;
        var bw = new BackgroundWorker();
        bw.DoWork += delegate(Object sender, DoWorkEventArgs e)
        {
            // Declared outside the try so the finally block can see it; it stays empty when logs
            // are excluded, and an empty path skips deletion.
            var logFilePath = string.Empty;
            try
            {
                if (m_service == null)
                {
                    m_service = new ReportIssue();
                }

                string base64Log = null;
                if (GetIncludeLogs())
                {
                    // Logs are gathered only when the report includes them; otherwise base64Log
                    // stays null.
                    logFilePath = LoggingHelpers.CreateDumpFile(LoggingHelpers.LogDirectory, Localization.Messages.GetSendReportPrefix());

                    // Logging drops to errors only while the archive is built, then returns to the
                    // configured level; if archive creation throws, the restore line is skipped
                    // and the catch below records the exception.
                    AppLogger.SetLoggingLevel(LoggingLevel.Error);

                    LogFacade.CreateDiagnosticsArchive(logFilePath);
                    AppLogger.SetLoggingLevel(ProductSettings.Instance.LoggingOptions.Level);

                    if (m_Cancelled)
                    {
                        // Outcomes travel through e.Result instead of being thrown, so the
                        // completion handler receives an OperationCanceledException and marks the
                        // report as cancelled.
                        e.Result = new OperationCanceledException();
                        return;
                    }

                    // The whole archive is read into memory and sent inline as one base64 string.
                    var bytes = File.ReadAllBytes(logFilePath);
                    base64Log = Convert.ToBase64String(bytes);
                }

                if (m_Cancelled)
                {
                    e.Result = new OperationCanceledException();
                    return;
                }

                int pCode;
                // The arguments are product ID and version, the contact fields, the description,
                // the include flag, the archive (null without logs), the machine ID and the
                // activation key.
                bool result = m_service.SubmitNotRegistered4(ProductSettings.ProductID, ProductSettings.Version, GetContactEmail(), GetContactName(), GetIssueDescription(), GetIncludeLogs(), base64Log, LicenseManager<HardwareInfo>.GetMachineId(), LicenseSettings.Instance.ActivateKey, out pCode);

                // A false result is logged and reported to Completed as a failure.
                if (!result)
                {
                    LogFacade.LogErrorFormat(Localization.Messages.GetErrorSendRequest(), GetIssueDescription());
                    e.Result = new InvalidOperationException(string.Format(Localization.Messages.GetErrorSendRequest(), GetIssueDescription()));
                }
            }
            catch (Exception exc)
            {
                // Any exception, whether from archive creation, file reading or the service,
                // becomes the result, so Completed reports it as an error.
                e.Result = exc;
                LogFacade.LogError(Localization.Messages.GetSendError() + exc.Message);
            }
            finally
            {
                // Runs after success, failure and cancellation alike, so a dump file that was
                // created is removed; a failed delete is logged and not rethrown.
                if (!string.IsNullOrEmpty(logFilePath))
                {
                    try
                    {
                        if (File.Exists(logFilePath))
                        {
                            File.Delete(logFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFacade.LogError(Localization.Messages.GetDeleteLogError(), ex);
                    }
                }                    
            }
        };

        bw.RunWorkerCompleted += delegate (Object sender, RunWorkerCompletedEventArgs e)
            {
                // When nobody has subscribed, the outcome is dropped.
                if (m_Completed != null)
                {
                    ReportSubmittedEventArgs args;
                    // Any other result, including null after a successful call, is reported as
                    // success.
                    if (e.Result is Exception)
                    {
                        args = new ReportSubmittedEventArgs((Exception)e.Result);
                    }
                    else
                    {
                        args = new ReportSubmittedEventArgs();
                    }
                    m_Completed(this, args);
                }
            };

        // Each call creates its own worker, so overlapping submits run side by side and share
        // m_Cancelled and m_service.
        bw.RunWorkerAsync();
    }

    public void Cancel()
    {
        // Of these two steps, the worker reads only the flag, and only at its two checks, so a
        // cancel that arrives after the second check does not stop the service call in the worker.
        m_Cancelled = true;
        m_IssueNetworkHandler.Cancel();
    }

    public void AddCompleted(EventHandler<ReportSubmittedEventArgs> value)
    {
        EventHandler<ReportSubmittedEventArgs> eventHandler;
        // The current delegate is read, a combined delegate is built from it, and the combined one
        // is stored only if m_Completed still holds the value that was read; otherwise the loop
        // retries with the newer value, so concurrent adds are not lost.
        EventHandler<ReportSubmittedEventArgs> completed = m_Completed;
        do
        {
            eventHandler = completed;
            EventHandler<ReportSubmittedEventArgs> combination = (EventHandler<ReportSubmittedEventArgs>)Delegate.Combine(eventHandler, value);
            completed = Interlocked.CompareExchange(ref m_Completed, combination, eventHandler);
        } while (completed != eventHandler);
    }

    public void RemoveCompleted(EventHandler<ReportSubmittedEventArgs> value)
    {
        EventHandler<ReportSubmittedEventArgs> eventHandler;
        // Uses the same retry loop as AddCompleted; removing a handler that was never added leaves
        // the invocation list unchanged.
        EventHandler<ReportSubmittedEventArgs> completed = m_Completed;
        do
        {
            eventHandler = completed;
            EventHandler<ReportSubmittedEventArgs> combination = (EventHandler<ReportSubmittedEventArgs>)Delegate.Remove(eventHandler, value);
            completed = Interlocked.CompareExchange(ref m_Completed, combination, eventHandler);
        } while (completed != eventHandler);
    }

    public class ReportSubmittedEventArgs : EventArgs
    {
        private Exception m_Error;
        public Exception GetError()
        {
            return m_Error;
        }

        private void SetError(Exception value)
        {
            m_Error = value;
        }

        private bool m_Succeeded;
        public bool GetSucceeded()
        {
            return m_Succeeded;
        }

        private void SetSucceeded(bool value)
        {
            m_Succeeded = value;
        }

        private bool m_Cancelled;
        public bool GetWasCancelled()
        {
            return m_Cancelled;
        }

        private void SetWasCancelled(bool value)
        {
            m_Cancelled = value;
        }

        /// <summary>
        /// Failure form: Succeeded stays false. For an OperationCanceledException, Error is set,
        /// Succeeded is false and WasCancelled is true.
        /// </summary>
        public ReportSubmittedEventArgs(Exception exc)
        {
            SetError(exc);
            if (exc is OperationCanceledException)
            {
                SetWasCancelled(true);
            }
        }

        /// <summary>
        /// Success form: Error is null, Succeeded is true and WasCancelled stays false.
        /// </summary>
        public ReportSubmittedEventArgs()
        {
            SetError(null);
            SetSucceeded(true);
        }
    }
}
