using System;
using System.Collections.Generic;
using System.IO;
using TorbeRo.Base;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.Options;

/// <summary>
/// A storage the engine syncs with. Every storage here keeps its items as files and folders on
/// disk (MapPath turns a storage path into the disk path); the kinds differ in where that tree
/// lives, in their item types and in what deleting to the trash means.
/// </summary>
public abstract class StorageBase
{
	protected readonly Settings settings;
	public bool ListBucketsAccessDenied;

	protected StorageBase(Settings settings)
	{
		this.settings = settings;
	}

	public Settings GetSettings()
	{
		return settings;
	}

	protected internal abstract string MapPath(string path);

	protected abstract StorageFolder NewFolder(string path);

	protected abstract StorageFile NewFile(string path);

	/// <summary>The top of the storage: the buckets, or the file system root.</summary>
	public abstract StorageFolder GetRootFolder();

	/// <summary>Moves an item (on disk at diskPath) to this storage's trash.</summary>
	protected abstract void MoveToTrash(StorageItem item, string diskPath);

	/// <summary>Throws when the storage cannot be reached or listed.</summary>
	public virtual void CheckConnection(ISyncLock sync)
	{
		StorageFolder root = GetRootFolder();
		if (!root.Exists())
			throw new IOException("The storage at " + MapPath(root.GetFullPath()) + " cannot be reached.");
		if (sync == null || !sync.IsCancelled)
			root.GetSubFolders();
	}

	public StorageFolder GetFolder(string path, bool create)
	{
		path = Normalize(path);
		if (create)
			Directory.CreateDirectory(MapPath(path));
		return NewFolder(path);
	}

	public StorageFile GetFile(string path)
	{
		return NewFile(Normalize(path));
	}

	public static string Combine(string folder, string name)
	{
		if (string.IsNullOrEmpty(folder))
			return name;
		return folder.EndsWith("/") || folder.EndsWith("\\") ? folder + name : folder + "/" + name;
	}

	/// <summary>The parent's storage path, or null for a root ("", "/", "C:/").</summary>
	public static string ParentOf(string path)
	{
		string trimmed = path.TrimEnd('/', '\\');
		if (trimmed.Length == 0 || trimmed.EndsWith(":"))
			return null;
		int i = trimmed.LastIndexOfAny(new[] { '/', '\\' });
		if (i < 0)
			return string.Empty;
		return i == 0 || trimmed[i - 1] == ':' ? trimmed.Substring(0, i + 1) : trimmed.Substring(0, i);
	}

	private static string Normalize(string path)
	{
		path = (path ?? string.Empty).Replace('\\', '/');
		string trimmed = path.TrimEnd('/');
		if (trimmed.Length == 0)
			return path.Length > 0 ? "/" : string.Empty;
		return trimmed.EndsWith(":") ? trimmed + "/" : trimmed;
	}

	/// <summary>All files below folder, keyed by their path relative to it ('/' separated).</summary>
	public Dictionary<string, StorageFile> ListFiles(StorageFolder folder)
	{
		Dictionary<string, StorageFile> files = new Dictionary<string, StorageFile>();
		string root = MapPath(folder.GetFullPath());
		if (!Directory.Exists(root))
			return files;
		foreach (string disk in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
		{
			string relative = disk.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/');
			files[relative] = GetFile(Combine(folder.GetFullPath(), relative));
		}
		return files;
	}

	public Stream OpenRead(StorageFile file)
	{
		if (!file.Exists())
			throw new Status404Exception(file.GetFullPath());
		return new FileStream(MapPath(file.GetFullPath()), FileMode.Open, FileAccess.Read, FileShare.Read);
	}

	/// <summary>Creates (or replaces) the file at path; the caller writes and closes the stream.</summary>
	public Stream OpenWrite(string path)
	{
		string disk = MapPath(Normalize(path));
		Directory.CreateDirectory(Path.GetDirectoryName(disk));
		return new FileStream(disk, FileMode.Create, FileAccess.Write, FileShare.None);
	}

	/// <summary>Renames a file within this storage, replacing the file at newPath.</summary>
	public void Move(string path, string newPath)
	{
		string from = MapPath(Normalize(path));
		string to = MapPath(Normalize(newPath));
		if (File.Exists(to))
			File.Delete(to);
		File.Move(from, to);
	}

	public void Delete(StorageItem item, bool trashDisabled)
	{
		string disk = MapPath(item.GetFullPath());
		if (!File.Exists(disk) && !Directory.Exists(disk))
			throw new Status404Exception(item.GetFullPath());
		if (!trashDisabled)
			MoveToTrash(item, disk);
		else if (File.Exists(disk))
			File.Delete(disk);
		else
			Directory.Delete(disk, true);
	}

	/// <summary>Moves a file or folder to target, giving it a free name there.</summary>
	protected static string MoveAside(string diskPath, string targetFolder)
	{
		Directory.CreateDirectory(targetFolder);
		string name = Path.GetFileName(diskPath.TrimEnd('/', '\\'));
		string target = Path.Combine(targetFolder, name);
		for (int i = 2; File.Exists(target) || Directory.Exists(target); i++)
			target = Path.Combine(targetFolder, Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + Path.GetExtension(name));
		if (File.Exists(diskPath))
			File.Move(diskPath, target);
		else
			Directory.Move(diskPath, target);
		return target;
	}
}
