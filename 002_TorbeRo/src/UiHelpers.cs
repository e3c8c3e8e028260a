using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using TorbeRo.Base;
using TorbeRo.Box.Engine;
using TorbeRo.Box.TrayApp.Dialogs;
using TorbeRo.Box.TrayApp.Properties;
using TorbeRo.Box.TrayApp.Utils;
using TorbeRo.Client.Options;
using TorbeRo.Shared.Controls.Activation;
using TorbeRo.Shared.Dialogs.Activation;

using System.Windows.Forms;

/// <summary>
/// Static helpers for the tray UI. They convert images, open paths, map enums to localized text and
/// build the activation dialogs.
/// </summary>
public static class UiHelpers
{
    /// <summary>
    /// Takes a color image and returns a grayscale equivalent.
    /// This is done by changing the saturation of the image to 0;
    /// </summary>
    /// <param name="original">Color image to be converted to grayscale.</param>
    /// <returns>Black and White image.</returns>
    public static Bitmap ToGrayscale(Bitmap original)
    {
        // Create a blank bitmap the same size as original
        var newBitmap = new Bitmap(original.Width, original.Height);

        // Create the grayscale ColorMatrix
        var colorMatrix = new ColorMatrix(
           new float[][] 
  {
     new float[] {.3f, .3f, .3f, 0, 0},
     new float[] {.59f, .59f, .59f, 0, 0},
     new float[] {.11f, .11f, .11f, 0, 0},
     new float[] {0,    0,     0,  1, 0},
     new float[] {0,    0,     0,  0, 1}
  });

        // Get a graphics object from the new image and create some image attributes
        using (var g = Graphics.FromImage(newBitmap))
        using (var attributes = new ImageAttributes())
        {
            attributes.SetColorMatrix(colorMatrix);

            // The matrix weights red, green and blue by 0.3, 0.59 and 0.11 and writes the sum to
            // all three channels. Alpha passes through unchanged, so a transparent icon stays
            // transparent. For example, pure red (255,0,0) becomes gray 76 or 77 in every channel.
            g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
               0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
        }

        // The caller owns the returned bitmap; the Graphics and ImageAttributes objects are
        // disposed here.
        return newBitmap;
    }

    /// <summary>
    /// Method run a thread that opens the folder/file passed in the string 
    /// </summary>
    /// <param name="path"></param>
    public static void OpenLinkAsync(string path)
    {
        // Null or empty paths are ignored silently, so no thread is started and nothing is logged.
        if (String.IsNullOrEmpty(path))
            return;

        // A separate thread keeps a slow or blocking shell launch off the calling thread.
        var thread = new Thread(delegate() {
            try { Process.Start(path); }
            catch (Exception e)
            {
                LogFacade.LogError(String.Format(Localization.Messages.bu(), path), e);
            }
        });
        // The thread is set to single-threaded apartment before Start, because apartment state
        // cannot be changed once a thread is running. Shell launching of files and folders is
        // commonly done from an STA thread.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
    }

    /// <summary>
    /// Returns the storage image of the pair's account, grayed out for a paused pair
    /// </summary>
    /// <param name="pair">Pair being evaluated</param>
    /// <returns>Colored image.</returns>
    public static Bitmap GetAccountIcon(PairSettings pair, out TorbeRo.Client.Options.Settings settings)
    {
        // A blank 16x16 bitmap is returned when the account, its settings or a known cloud type is
        // missing. Callers therefore always get an image and never null.
        var bitmap = new Bitmap(16, 16);
        // settings is assigned on every path, as an out parameter must be. It stays null when the
        // account is not registered.
        settings = null;
        var acc = ProductSettings.RegisteredAccounts.GetById(pair.AccountID.ToString());
        if (acc == null)
        {
            LogFacade.LogWarnFormat(Localization.Messages.bR(), pair.AccountID, pair.Name);
            return bitmap;
        }

        settings = acc.Settings;
        if (settings == null)
        {
            LogFacade.LogWarnFormat(Localization.Messages.bR(), pair.AccountID, pair.Name);
            return bitmap;
        }

         var cloudType = settings.CloudType;
        // For a known cloud type, the active branch returns the shared resource image itself, not
        // a copy. The paused branch returns a new grayscale bitmap. Code that disposes the result
        // must tell these apart. A cloud type missing from StoragesResources keeps the blank
        // bitmap.
        if (cloudType != CloudType.Unknown && CloudStorageHelper.StoragesResources.ContainsKey(cloudType))
        {
            bitmap.Dispose();
            bitmap = pair.Active
                ? CloudStorageHelper.StoragesResources[cloudType].Image16
                : UiHelpers.ToGrayscale(CloudStorageHelper.StoragesResources[cloudType].Image16);
        }

        return bitmap;
    }

    /// <summary>
    /// Removes leading and trailing "\" and shortens a path that holds more than one "\"
    /// </summary>
    /// <param name="path">Path to be processed</param>
    /// <returns></returns>
    public static String ShortenPath(String path)
    {
        // Trimming first means a leading or trailing backslash does not count toward the "more
        // than one" test below. A null path throws here, outside the try block.
        path = path.Trim('\\');
        string result = String.Empty;
        try
        {
            // Only paths with two or more backslashes are shortened. They are rebuilt from the
            // root and the name of the last folder through a localized format string. Any failure
            // falls back to the trimmed path.
            if (path.Count(IsBackslash) > 1)
                result = String.Format(Localization.Messages.br(),
                                       Path.GetPathRoot(path).Trim('\\'),
                                       Path.GetFileName(Path.GetDirectoryName(path + Localization.Messages.H())));
            else
                result = path;
        }
        catch (Exception ex)
        {
            LogFacade.LogWarn(Localization.Messages.bS() + path, ex);
            result = path;
        }
        // An empty formatted result also falls back to the trimmed path, so the caller never gets
        // an empty string for a non-empty input.
        if (String.IsNullOrEmpty(result))
            result = path;
        return result;
    }

    /// <summary>
    /// Converts the logging level enum to the localized string
    /// </summary>
    /// <param name="loggingLevel">Logging level enum</param>
    /// <returns>The string or empty string</returns>
    public static String GetLoggingLevelText(LoggingLevel loggingLevel)
    {
        // Warning, Error and Fatal share one label, and so does any unlisted level through the
        // default case. The settings UI therefore shows four choices for six levels.
        switch (loggingLevel)
        {
            case LoggingLevel.lInformation:
                return Resources.strHighLevel;
            case LoggingLevel.lDebug:
                return Resources.strDebugLevel;
            case LoggingLevel.lWarning:
            case LoggingLevel.lError:
            case LoggingLevel.lFatal:
                return Resources.strLowLevel;
            case LoggingLevel.lOffAll:
                return Resources.strNoLog;
            default:
                return Resources.strLowLevel;
        }
    }

    /// <summary>
    /// Converts sync action enum to the localized string
    /// </summary>
    /// <param name="actionType">String enum</param>
    /// <returns>Localized string</returns>
    public static String GetSyncActionText(SyncActionType actionType)
    {
        // Download, Upload and Delete share one label. Any action not listed here gets the default
        // text.
        switch (actionType)
        {
            case SyncActionType.Copy:
                return Localization.Messages.b();
            case SyncActionType.Move:
                return Localization.Messages.C();
            case SyncActionType.Download:
            case SyncActionType.Upload:
            case SyncActionType.Delete:
                return Localization.Messages.bs();
            case SyncActionType.LocalUnchanged:
                return Localization.Messages.I();
            case SyncActionType.RemoteUnchanged:
                return Localization.Messages.i();
            case SyncActionType.ExcludedByRule:
                return Localization.Messages.bT();
            case SyncActionType.ExcludedByExtension:
                return Localization.Messages.J();
            default:
                return Localization.Messages.bt();
        }
    }

    /// <summary>
    /// Returns the localized label for the account region. Any value other than UK or US maps to
    /// the unknown label.
    /// </summary>
    public static String GetAccountTypeText(AccountType accountType)
    {
        switch (accountType)
        {
            case AccountType.UkBased:
                return Resources.strUKbased;
            case AccountType.UsBased:
                return Resources.strUSbased;
        }
        return Resources.strUnknown;
    }

    /// <summary>
    /// Returns a localized name of the SoftLayer region
    /// </summary>
    /// <param name="region">SL region</param>
    /// <returns>Localized region name</returns>
    public static String GetRegionText(SoftLayerRegion region)
    {
        switch (region)
        {
            case SoftLayerRegion.Amsterdam:
                return Resources.strSoftLayerAmsterdam;
            case SoftLayerRegion.Singapore:
                return Resources.strSoftLayerSingapore;
            case SoftLayerRegion.USDallas:
                return Resources.strSoftLayerUSDallas;
        }
        return Resources.strUnknown;
    }

    /// <summary>
    /// Returns a localized On/Off string
    /// </summary>
    /// <param name="value">true - on/false - off</param>
    /// <returns>On/Off localized string</returns>
    public static String GetOnOffText(Boolean value)
    {
        return value ? Resources.strOn : Resources.strOff;
    }

    /// <summary>
    /// If the control's handle has not yet been created, InvokeRequired reports false and the
    /// action runs on the calling thread. When marshalling is needed, BeginInvoke queues the action
    /// and returns without waiting for it.
    /// </summary>
    public static void InvokeOnUiThread(this Control ctl, Action action)
    {
        if (ctl.InvokeRequired)
            ctl.BeginInvoke(action);
        else
            action();
    }

    public static void DoNothing()
    {

    }

    #region Activation

    /// <summary>
    /// Generates activation dialog class. Can be used in all trial-based NET apps
    /// </summary>
    /// <returns>Activation dialog object</returns>
    public static SelectActivation CreateActivationDialog()
    {
        // These static properties are shared by every SelectActivation instance. Each call assigns
        // them again before the form is built.
        SelectActivation.Logger = LogFacade.GetLogger();
        SelectActivation.LicenseActivation = LicenseManager<HardwareInfo>.a();

        var selectActivationForm = new SelectActivation
        {
            BaseName = Localization.Messages.bU(),
            Icon = Resources.TordaFenBox,
            DialogTopBanner = Resources.DialogTopBanner
        };

        // Both link handlers open a modal dialog owned by the activation form, so the form stays
        // blocked until that dialog closes.
        selectActivationForm.ReportIssueLinkClicked += delegate {
                                                           var dialog = new Diagnostic();
                                                           dialog.ShowDialog(selectActivationForm);
                                                       };
        selectActivationForm.ProxySettingsLinkClicked += delegate {
                                                             var dialog = new ProxySettingsDialog();
                                                             dialog.ShowDialog(selectActivationForm);
                                                         };

        return selectActivationForm;
    }

    /// <summary>
    /// Returns form set up for free registration
    /// </summary>
    /// <returns>Activation form object</returns>
    public static SelectActivation CreateFreeRegistrationDialog()
    {
        // The cast below assumes that selecting the Free kind makes CurrentActivationControl a
        // RegisterFree instance. Otherwise it throws InvalidCastException.
        var activationForm = CreateActivationDialog();
        activationForm.SetActivationControl(ActivationType.ActivationKind.Free, false);
        ((RegisterFree)activationForm.CurrentActivationControl).AllowDoNotRegister = false;
        return activationForm;
    }

    /// <summary>
    /// Returns form set up for the trial page
    /// </summary>
    /// <returns>Activation form object</returns>
    public static SelectActivation CreateActivationOnlyDialog()
    {
        var activationForm = CreateActivationDialog();

        activationForm.SetActivationControl(ActivationType.ActivationKind.Trial, false);
        return activationForm;
    }

    /// <summary>
    /// Returns form set up for the other activation page
    /// </summary>
    /// <returns>Activation form object</returns>
    public static SelectActivation CreateAlternateActivationDialog()
    {
        var activationForm = CreateActivationDialog();
        activationForm.SetActivationControl(ActivationType.ActivationKind.Other, false);
        return activationForm;
    }

    #endregion

    /// <summary>
    /// Used as a predicate with Count to find how many backslashes a path holds.
    /// </summary>
    private static bool IsBackslash(char c)
    {
        return c == '\\';
    }
}
