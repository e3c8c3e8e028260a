/*
 * Copies the upload and download bandwidth limits and their on/off flags from product settings,
 * then pushes them to the shared upload and download transfer limiters and logs them. Load must
 * run before Apply, or Apply pushes zero limits with both flags off.
 */
using TorbeRo.Base.Options;
using TorbeRo.Box.Engine;

public class BandwidthLimiter : Bandwidth
{
	private long uploadLimit;

	private long downloadLimit;

	private bool uploadEnabled;

	private bool downloadEnabled;

	public BandwidthLimiter() { }

	public void Load(ProductSettings settings)
	{
		uploadLimit = settings.CommonOptions.UploadBandwidthLimit;
		uploadEnabled = settings.CommonOptions.UploadBandwidthLimitEnabled;
		downloadLimit = settings.CommonOptions.DownloadBandwidthLimit;
		downloadEnabled = settings.CommonOptions.DownloadBandwidthLimitEnabled;
	}

	public void Apply()
	{
		TransferLimits.GetUpload().SetEnabled(uploadEnabled);
		// Stored values are multiplied by 1024 before use, so a setting of 512 becomes a limit of
		// 524288.
		TransferLimits.GetUpload().SetLimit(uploadLimit * 1024L);
		TransferLimits.GetDownload().SetEnabled(downloadEnabled);
		TransferLimits.GetDownload().SetLimit(downloadLimit * 1024L);
		// The log shows the unscaled value, or a fixed table string when that direction is off.
		Log.InfoFormat(StringTables.StringTable.StringEntry0(), uploadEnabled ? uploadLimit.ToString() : StringTables.StringTable.StringEntry1(), downloadEnabled ? downloadLimit.ToString() : StringTables.StringTable.StringEntry1());
	}
}
