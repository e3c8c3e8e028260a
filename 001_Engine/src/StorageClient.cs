using System;
using System.IO;
using TorbeRo.Client.Options;

/// <summary>
/// The local file system as a storage: storage paths are absolute paths. Deleting to the trash
/// moves the item into the user's desktop trash ($XDG_DATA_HOME/Trash, with its .trashinfo).
/// </summary>
public class StorageClient : StorageBase
{
	public StorageClient(Settings settings) : base(settings) { }

	protected internal override string MapPath(string path)
	{
		return path;
	}

	protected override StorageFolder NewFolder(string path)
	{
		return new PhysicalFilePath(this, path);
	}

	protected override StorageFile NewFile(string path)
	{
		return new PhysicalFileEntry(this, path);
	}

	public override StorageFolder GetRootFolder()
	{
		return GetFolder(Path.GetPathRoot(Environment.CurrentDirectory), false);
	}

	protected override void MoveToTrash(StorageItem item, string diskPath)
	{
		string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		if (string.IsNullOrEmpty(data))
			data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local/share");
		string trash = Path.Combine(data, "Trash");
		string moved = MoveAside(diskPath, Path.Combine(trash, "files"));
		Directory.CreateDirectory(Path.Combine(trash, "info"));
		File.WriteAllText(Path.Combine(trash, "info", Path.GetFileName(moved) + ".trashinfo"),
			"[Trash Info]\nPath=" + Uri.EscapeUriString(Path.GetFullPath(diskPath)) + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
	}
}
