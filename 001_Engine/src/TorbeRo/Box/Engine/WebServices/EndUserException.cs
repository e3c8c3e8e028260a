/*
 * Turns a SOAP fault from the end-user service into an EndUserException when its detail carries a
 * numeric error code, and ThrowIfEndUser rethrows it. GetException reads the Code, Message and
 * Source elements under Error, maps the code to localized text and logs the result. Any fault
 * without a usable code yields null, so the caller keeps handling the original exception.
 */
using System;
using System.Xml;
using TorbeRo.Box.Engine.Properties;

namespace TorbeRo.Box.Engine.WebServices
{
    public class EndUserException: Exception
    {
        /// <summary>
        /// Set only by GetException, to the localized text for Code rather than the server's
        /// wording.
        /// </summary>
        private string message;

        public override string Message
        {
            get { return this.message; }
        }

        public int Code { get; private set; }

        public override string Source { get; set; }

        public string InternalMessage { get; private set; }

        private EndUserException()
        { }

        public static Exception GetException(System.Web.Services.Protocols.SoapException exc)
        {
            if (exc.Detail != null)
            {
                XmlNameTable nameTable = exc.Detail.OwnerDocument.NameTable;
                XmlNamespaceManager manager = new XmlNamespaceManager(nameTable);
                // Binds the prefix to the service namespace so the XPath queries below match the
                // fault detail's elements.
                manager.AddNamespace("soap", "http://vendor.example/service");

                XmlNode codeNode = exc.Detail.SelectSingleNode("soap:Error/soap:Code", manager);
                XmlNode messageNode = exc.Detail.SelectSingleNode("soap:Error/soap:Message", manager);
                XmlNode sourceNode = exc.Detail.SelectSingleNode("soap:Error/soap:Source", manager);

                int code;
                if (codeNode != null)
                {
                    // A code such as "abc" is logged and gives null, just like a missing Code
                    // element.
                    if (!int.TryParse(codeNode.InnerText, out code))
                    {
                        Log.ErrorFormat("Cannot parse EndUser error code {0}", codeNode.InnerText);
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                var endUserExc = new EndUserException();
                endUserExc.Code = code;
                endUserExc.message = EndUserException.GetErrorMessage(code);
                // Falls back to the SoapException's own message and source when those elements are
                // absent.
                endUserExc.InternalMessage = messageNode != null ? messageNode.InnerText : exc.Message;
                endUserExc.Source = sourceNode != null ? sourceNode.InnerText : exc.Source;
                Log.ErrorFormat("EndUser exception occurred {0}. {1}. Source: {2}", endUserExc.Code, endUserExc.InternalMessage, endUserExc.Source); 

                return endUserExc;
            }

            return null;
        }

        /// <summary>
        /// Returns normally for non-SOAP exceptions and for faults without a parsable code, so the
        /// caller must still handle exc afterwards.
        /// </summary>
        public static void ThrowIfEndUser(Exception exc)
        {
            if (exc is System.Web.Services.Protocols.SoapException)
            {
                Exception endUserExc = EndUserException.GetException(exc as System.Web.Services.Protocols.SoapException);
                if (endUserExc != null) 
                {
                    throw endUserExc;
                }
            }
        }

        /// <summary>
        /// Code 3004 inserts the product name into its text; any code outside 3001–3008, such as
        /// 42, gets the unknown-code text with 42 formatted in.
        /// </summary>
        private static string GetErrorMessage(int errorCode)
        {
            switch (errorCode)
            {
                case 3001:
                    return Properties.Resources.errorEndUserMessage3001;
                case 3002:
                    return Properties.Resources.errorEndUserMessage3002;
                case 3003:
                    return Properties.Resources.errorEndUserMessage3003;
                case 3004:
                    return string.Format(Properties.Resources.errorEndUserMessage3004, ProductSettings.ProductName);
                case 3005:
                    return Properties.Resources.errorEndUserMessage3005;
                case 3006:
                    return Properties.Resources.errorEndUserMessage3006;
                case 3007:
                    return Properties.Resources.errorEndUserMessage3007;
                case 3008:
                    return Properties.Resources.errorEndUserMessage3008;
                default:
                    return string.Format(Properties.Resources.errorEndUserMessageUnknown, errorCode);
            }
        }
    }
}
