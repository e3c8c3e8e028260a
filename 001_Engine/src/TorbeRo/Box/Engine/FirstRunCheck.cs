using System;
using System.Web.Services.Protocols;
using TorbeRo.Box.Engine.MBSEndUser2;
using TorbeRo.Box.Engine.WebServices;

namespace TorbeRo.Box.Engine
{
    /// <summary>
    /// Checks, before the MBS account page lists destinations, that the end-user service address is
    /// known and that the service accepts the given credentials.
    /// </summary>
    public static class FirstRunCheck
    {
        public static void EnsureMBSEndUserAccessUrlObtained(string email, string password, out Exception exception)
        {
            exception = null;
            try
            {
                // Without an address of its own the end-user service is reached under the MBS
                // services endpoint, as the report-issue service is (WebServiceFactory).
                if (string.IsNullOrEmpty(ProductSettings.WebServiceUrlEndUser))
                {
                    ProductSettings.WebServiceUrlEndUser = ProductSettings.MBSServicesEndpoint.TrimEnd('/') + "/webservices/enduser2.asmx";
                }

                var service = new EndUser2() { Url = ProductSettings.WebServiceUrlEndUser, AllowAutoRedirect = true };
                service.GetBackupDestinations(new BackupDestinationRequest() { OwnerID = new Guid(Product.Resources.SGOwnerID), UserEmail = email, Password = password });
            }
            catch (SoapException ex)
            {
                // A fault with an end-user error code becomes its readable message.
                exception = EndUserException.GetException(ex) ?? ex;
            }
            catch (Exception ex)
            {
                exception = ex;
            }
        }
    }
}
