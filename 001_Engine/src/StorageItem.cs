using System;
using System.IO;
using TorbeRo.Base.Exceptions;
using TorbeRo.Client.IO;
using TorbeRo.Client.Options;

/// <summary>
/// An item of a storage (a local folder tree or a cloud bucket), named by its storage path: an
/// absolute path for local storage, "bucket/folder/name" for cloud storage ('/' separated).
/// </summary>
public abstract class StorageItem
{
	protected readonly StorageBase storage;
	protected readonly string path;

	public DateTime? CreatedOverride { get; set; }

	protected StorageItem(StorageBase storage, string path)
	{
		this.storage = storage;
		this.path = path;
	}

	public string GetFullPath()
	{
		return path;
	}

	public string GetPath()
	{
		return path;
	}

	public virtual string GetName()
	{
		string name = path.TrimEnd('/', '\\');
		int i = name.LastIndexOfAny(new[] { '/', '\\' });
		return name.Length == 0 ? path : name.Substring(i + 1);
	}

	public virtual string GetDisplayName()
	{
		return GetName();
	}

	public StorageFolder GetParent()
	{
		string parent = StorageBase.ParentOf(path);
		return parent == null ? null : storage.GetFolder(parent, false);
	}

	public abstract bool Exists();

	public virtual DateTime GetCreated()
	{
		if (CreatedOverride.HasValue)
			return CreatedOverride.Value;
		string disk = storage.MapPath(path);
		if (!File.Exists(disk) && !Directory.Exists(disk))
			throw new Status404Exception(path);
		return File.GetCreationTimeUtc(disk);
	}

	public Settings GetSettings()
	{
		return storage.GetSettings();
	}

	/// <summary>The storage the item belongs to; commands run against it.</summary>
	public StorageBase GetContext()
	{
		return storage;
	}

	public abstract ObjectType GetObjectType();

	internal string DiskPath
	{
		get { return storage.MapPath(path); }
	}
}

public class StorageFolder : StorageItem
{
	private bool hasError;

	public StorageFolder(StorageBase storage, string path) : base(storage, path) { }

	public override bool Exists()
	{
		return Directory.Exists(DiskPath);
	}

	public override ObjectType GetObjectType()
	{
		return ObjectType.Folder;
	}

	public StorageBase GetConnection()
	{
		return storage;
	}

	/// <summary>True after listing this folder failed.</summary>
	public bool HasError()
	{
		return hasError;
	}

	public StorageFolder[] GetSubFolders()
	{
		try
		{
			hasError = false;
			return Array.ConvertAll(Directory.GetDirectories(DiskPath), d => storage.GetFolder(StorageBase.Combine(path, Path.GetFileName(d)), false));
		}
		catch (Exception)
		{
			hasError = true;
			throw;
		}
	}
}

public class StorageFile : StorageItem
{
	public StorageFile(StorageBase storage, string path) : base(storage, path) { }

	public override bool Exists()
	{
		return File.Exists(DiskPath);
	}

	public override ObjectType GetObjectType()
	{
		return ObjectType.File;
	}

	public virtual long GetLength()
	{
		FileInfo info = new FileInfo(DiskPath);
		if (!info.Exists)
			throw new Status404Exception(path);
		return info.Length;
	}

	public virtual DateTime GetModified()
	{
		if (!File.Exists(DiskPath))
			throw new Status404Exception(path);
		return File.GetLastWriteTimeUtc(DiskPath);
	}
}

/// <summary>A file of a listing; its parent shows by display name.</summary>
public class FileItem : StorageFile
{
	public FileItem(StorageBase storage, string path) : base(storage, path) { }
}

/// <summary>A file inside an excluded folder: never transferred, its times are kept in memory.</summary>
public class ExcludedFolderItem : FileItem
{
	private DateTime modified;
	private DateTime created;

	public ExcludedFolderItem(StorageBase storage, string path, DateTime modified, DateTime created) : base(storage, path)
	{
		this.modified = modified;
		this.created = created;
	}

	public override DateTime GetModified()
	{
		return modified;
	}

	public void SetModified(DateTime value)
	{
		modified = value;
	}

	public override DateTime GetCreated()
	{
		return created;
	}

	public void SetCreated(DateTime value)
	{
		created = value;
	}
}

/// <summary>A folder of the local file system.</summary>
public class PhysicalFilePath : StorageFolder
{
	public PhysicalFilePath(StorageBase storage, string path) : base(storage, path) { }

	public override ObjectType GetObjectType()
	{
		return StorageBase.ParentOf(path) == null ? ObjectType.Drive : ObjectType.Folder;
	}
}

public class PhysicalFileEntry : FileItem
{
	public PhysicalFileEntry(StorageBase storage, string path) : base(storage, path) { }
}

/// <summary>A bucket (first level) or a folder inside it of S3-like storage.</summary>
public class S3Path : StorageFolder
{
	public S3Path(StorageBase storage, string path) : base(storage, path) { }

	public override ObjectType GetObjectType()
	{
		return path.Length == 0 ? ObjectType.Drive : path.IndexOf('/') < 0 ? ObjectType.Bucket : ObjectType.VirtualFolder;
	}
}

public class S3FileEntry : FileItem
{
	public S3FileEntry(StorageBase storage, string path) : base(storage, path) { }
}

/// <summary>A container (first level) or a folder inside it of blob storage (Azure, Google).</summary>
public class GBlob : StorageFolder
{
	public GBlob(StorageBase storage, string path) : base(storage, path) { }

	public override ObjectType GetObjectType()
	{
		return path.Length == 0 ? ObjectType.Drive : path.IndexOf('/') < 0 ? ObjectType.Container : ObjectType.VirtualFolder;
	}
}

public class GBlobFile : FileItem
{
	public GBlobFile(StorageBase storage, string path) : base(storage, path) { }
}
