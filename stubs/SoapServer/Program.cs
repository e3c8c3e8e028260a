// Stand-in for the SOAP web services the program calls: the problem report (ReportIssue), the MBS
// end-user service (EndUser2), the MBS report-issue service (ReportIssue2), registration
// (WebService1) and product information (ProductInformation). One HttpListener on 127.0.0.1
// answers them all, whatever the path; the operation is the SOAP body's element.
// Usage: SoapServer.exe <port> [dataFolder]   (data folder default: "data" beside the exe)
//   dataFolder/destinations.xml  accounts and their backup destinations (read on every request)
//   dataFolder/products.xml      product information (<Product ID="..."><Version>..</Version>...)
//   dataFolder/reports/<case>/   each problem report (report.xml) with its decoded attachment
//   dataFolder/usage.log         reported usage, one line per report
// Licence checks and product registration are always refused.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace SoapServer
{
    internal class SoapFault : Exception
    {
        public readonly int Code;

        public SoapFault(int code, string message) : base(message)
        {
            Code = code;
        }
    }

    internal static class Program
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace ErrorNs = "http://vendor.example/service";
        private static string m_dataFolder;

        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: SoapServer.exe <port> [dataFolder]");
                return 2;
            }
            m_dataFolder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"));
            Directory.CreateDirectory(m_dataFolder);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("SoapServer listening on http://127.0.0.1:{0}/ (data: {1})", port, m_dataFolder);
            while (true)
            {
                HandleRequest(listener.GetContext());
            }
        }

        private static void HandleRequest(HttpListenerContext context)
        {
            XElement answer;
            int status = 200;
            string operation = "?";
            try
            {
                XDocument request = XDocument.Load(context.Request.InputStream);
                XElement call = request.Root.Element(Soap + "Body").Elements().First();
                operation = call.Name.LocalName;
                answer = Dispatch(call);
            }
            catch (Exception ex)
            {
                var fault = ex as SoapFault;
                status = 500;
                answer = new XElement(Soap + "Fault",
                    new XElement("faultcode", fault != null ? "soap:Client" : "soap:Server"),
                    new XElement("faultstring", ex.Message),
                    new XElement("detail", new XElement(ErrorNs + "Error",
                        new XElement(ErrorNs + "Code", fault != null ? fault.Code : 0),
                        new XElement(ErrorNs + "Message", ex.Message),
                        new XElement(ErrorNs + "Source", "SoapServer." + operation))));
            }
            Console.WriteLine("{0:s} {1} -> {2}", DateTime.Now, operation, status);

            var envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", answer)));
            byte[] bytes = new UTF8Encoding(false).GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static XElement Dispatch(XElement call)
        {
            XNamespace ns = call.Name.Namespace;
            string op = call.Name.LocalName;
            XElement request = call.Element(ns + "request");
            switch (op)
            {
                case "SubmitNotRegistered4":
                    int caseId = KeepReport(call, "base64Log");
                    return Response(call, true, new XElement(ns + "pCode", caseId));
                case "ReportIssue":
                    return Response(call, new[] { new XElement(ns + "Result", true),
                        new XElement(ns + "SupportCaseID", KeepReport(request, "Data")) });
                case "GetBackupDestinations":
                    XElement account = FindAccount(request);
                    return Response(call, new XElement(ns + "BackupDestinationList",
                        account.Elements("BackupDestination").Select(d => Qualify(d, ns))));
                case "ReportUsageStat":
                    FindAccount(request);
                    string line = string.Join("\t", new[] { DateTime.Now.ToString("s", CultureInfo.InvariantCulture) }
                        .Concat(request.Elements().Where(e => e.Name.LocalName != "Password").Select(e => e.Name.LocalName + "=" + e.Value)));
                    File.AppendAllText(Path.Combine(m_dataFolder, "usage.log"), line + Environment.NewLine);
                    return new XElement(ns + "ReportUsageStatResponse");
                case "CheckUserLicense":
                    FindAccount(request);
                    throw new SoapFault(3004, "No licence is held for this product");
                case "RegisterProduct":
                    return Response(call, false);
                case "RegisterProduct2":
                    return Response(call, false, new XElement(ns + "message", "Registration refused: the registration service does not accept this code."));
                case "GetProductInformation":
                case "GetProductInformation2":
                    return Response(call, ProductInformation(Value(call, "productID"), ns).Elements());
                default:
                    throw new SoapFault(0, "Unknown operation " + op);
            }
        }

        private static XElement Response(XElement call, object result, params XElement[] outParams)
        {
            XNamespace ns = call.Name.Namespace;
            string op = call.Name.LocalName;
            return new XElement(ns + (op + "Response"), new XElement(ns + (op + "Result"), result), outParams);
        }

        private static string Value(XElement parent, string name)
        {
            XElement element = parent == null ? null : parent.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return element == null ? string.Empty : element.Value;
        }

        /// <summary>
        /// Copies a destination from the data file into the service namespace.
        /// </summary>
        private static XElement Qualify(XElement element, XNamespace ns)
        {
            return new XElement(ns + element.Name.LocalName,
                element.HasElements ? (object)element.Elements().Select(e => Qualify(e, ns)) : element.Value);
        }

        private static XElement FindAccount(XElement request)
        {
            string path = Path.Combine(m_dataFolder, "destinations.xml");
            XElement accounts = File.Exists(path) ? XDocument.Load(path).Root : new XElement("Accounts");
            string email = Value(request, "UserEmail");
            string password = Value(request, "Password");
            XElement account = accounts.Elements("Account").FirstOrDefault(a =>
                string.Equals((string)a.Attribute("UserEmail"), email, StringComparison.OrdinalIgnoreCase) &&
                (string)a.Attribute("Password") == password);
            if (account == null)
            {
                throw new SoapFault(3001, "Wrong e-mail or password for " + email);
            }
            return account;
        }

        /// <summary>
        /// Stores the report's fields in reports/&lt;case&gt;/report.xml and its base64 attachment,
        /// decoded, beside it; returns the new case number.
        /// </summary>
        private static int KeepReport(XElement fields, string attachmentName)
        {
            string reports = Path.Combine(m_dataFolder, "reports");
            Directory.CreateDirectory(reports);
            int caseId = 1 + Directory.GetDirectories(reports)
                .Select(d => { int n; return int.TryParse(Path.GetFileName(d), out n) ? n : 0; })
                .DefaultIfEmpty(0).Max();
            string folder = Path.Combine(reports, caseId.ToString(CultureInfo.InvariantCulture));
            Directory.CreateDirectory(folder);

            var report = new XElement("Report", new XAttribute("Case", caseId),
                new XAttribute("Received", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                new XAttribute("Operation", fields.Name.LocalName));
            foreach (XElement field in fields.Elements())
            {
                if (field.Name.LocalName == attachmentName)
                {
                    if (field.Value.Length > 0)
                    {
                        byte[] data = Convert.FromBase64String(field.Value);
                        File.WriteAllBytes(Path.Combine(folder, "attachment.zip"), data);
                        report.Add(new XElement(attachmentName, "attachment.zip (" + data.Length + " bytes)"));
                    }
                }
                else
                {
                    report.Add(new XElement(field.Name.LocalName, field.Value));
                }
            }
            report.Save(Path.Combine(folder, "report.xml"));
            return caseId;
        }

        private static XElement ProductInformation(string productId, XNamespace ns)
        {
            string path = Path.Combine(m_dataFolder, "products.xml");
            XElement product = File.Exists(path)
                ? XDocument.Load(path).Root.Elements("Product").FirstOrDefault(p => (string)p.Attribute("ID") == productId)
                : null;
            if (product == null)
            {
                throw new SoapFault(0, "Unknown product " + productId);
            }
            return Qualify(product, ns);
        }
    }
}
