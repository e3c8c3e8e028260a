// Stand-in for the cloud storage services (Amazon S3 and the S3-compatible services, Azure Blob
// storage, Google Cloud Storage), which cannot be reached here. Each bucket or container is a
// folder under one root folder: environment variable TORBERO_CLOUD_ROOT, else "CloudStandIn" in
// the product's settings folder. Listing, upload, download, delete and the connection check work
// on that folder for real; deleting to the trash moves an object to
// <bucket>/<CommonOptions.WorkSystemFolder>/Trash. The connection check refuses an account
// without its credentials (an account handed out by the MBS service carries them in SGSettings).
using System;
using System.IO;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;

public abstract class CloudStandInStorage : StorageBase
{
	protected CloudStandInStorage(Settings settings) : base(settings) { }

	public static string RootFolder
	{
		get
		{
			string root = Environment.GetEnvironmentVariable("TORBERO_CLOUD_ROOT");
			return string.IsNullOrEmpty(root) ? Path.Combine(ProductSettings.SettingsFolderFullPath, "CloudStandIn") : root;
		}
	}

	protected internal override string MapPath(string path)
	{
		return path.Length == 0 ? RootFolder : Path.Combine(RootFolder, path);
	}

	/// <summary>The service is always up: its root folder is made on first use.</summary>
	public override StorageFolder GetRootFolder()
	{
		return GetFolder(string.Empty, true);
	}

	public override void CheckConnection(ISyncLock sync)
	{
		if (settings.SGSettings == null && !HasCredentials())
			throw new Status403Exception("Access denied: the account's credentials are missing.");
		base.CheckConnection(sync);
	}

	protected abstract bool HasCredentials();

	protected override void MoveToTrash(StorageItem item, string diskPath)
	{
		string path = item.GetFullPath();
		int slash = path.IndexOf('/');
		string bucket = slash < 0 ? path : path.Substring(0, slash);
		string relative = slash < 0 ? string.Empty : Path.GetDirectoryName(path.Substring(slash + 1));
		MoveAside(diskPath, Path.Combine(MapPath(bucket), ProductSettings.Instance.CommonOptions.WorkSystemFolder, "Trash", relative));
	}
}

public class S3Storage : CloudStandInStorage
{
	public S3Storage(Settings settings) : base(settings) { }

	protected override bool HasCredentials()
	{
		S3SettingsBase s3 = (S3SettingsBase)settings;
		return !string.IsNullOrEmpty(s3.AWSKey) && !string.IsNullOrEmpty(s3.AWSSecret);
	}

	protected override StorageFolder NewFolder(string path)
	{
		return new S3Path(this, path);
	}

	protected override StorageFile NewFile(string path)
	{
		return new S3FileEntry(this, path);
	}
}

public class AzureStorage : CloudStandInStorage
{
	public AzureStorage(Settings settings) : base(settings) { }

	protected override bool HasCredentials()
	{
		AzureSettings azure = (AzureSettings)settings;
		return azure.IsDevStoreAccount || (!string.IsNullOrEmpty(azure.Account) && !string.IsNullOrEmpty(azure.SharedKey));
	}

	protected override StorageFolder NewFolder(string path)
	{
		return new GBlob(this, path);
	}

	protected override StorageFile NewFile(string path)
	{
		return new GBlobFile(this, path);
	}
}

public class GoogleStorage : CloudStandInStorage
{
	private readonly string clientId;
	private readonly string clientSecret;

	public GoogleStorage(Settings settings, string clientId, string clientSecret) : base(settings)
	{
		this.clientId = clientId;
		this.clientSecret = clientSecret;
	}

	/// <summary>OAuth accounts need a sign-in (its refresh token), key accounts their key pair, service accounts their e-mail.</summary>
	protected override bool HasCredentials()
	{
		GoogleSettings google = (GoogleSettings)settings;
		if (google.AuthType == GoogleAuthType.OAuth20)
			return !string.IsNullOrEmpty(clientId) && !string.IsNullOrEmpty(google.RefreshToken);
		if (google.AuthType == GoogleAuthType.AccessSecretKey)
			return !string.IsNullOrEmpty(google.AccessKey) && !string.IsNullOrEmpty(google.SecretKey);
		return !string.IsNullOrEmpty(google.ServiceAccountEMail);
	}

	protected override StorageFolder NewFolder(string path)
	{
		return new GBlob(this, path);
	}

	protected override StorageFile NewFile(string path)
	{
		return new GBlobFile(this, path);
	}
}

/// <summary>The OAuth application the Google sign-in stand-in is asked for tokens under.</summary>
public static class GoogleAuth
{
	public static string ClientId()
	{
		return "torbero-box-standin.apps.example";
	}

	public static string ClientSecret()
	{
		return "torbero-box-standin-secret";
	}
}
