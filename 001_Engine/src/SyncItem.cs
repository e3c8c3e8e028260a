/*
 * Wraps a storage item and exposes its path, name, size, parent name and timestamps, so that
 * errors from the storage do not escape. File metadata is read only when the item exists, and any
 * exception during those reads yields 0 or DateTime.MinValue. The timestamp setters ignore
 * non-files; other files store a new value on an ExcludedFolderItem, and CreatedUtc falls back to
 * the item's CreatedOverride.
 */
using TorbeRo.Base.Exceptions;
using StringTables;
using System;

public class SyncItem
{
  private StorageItem item;
  public string SubPath;
  public string DisplayName;
  /// <summary>
  /// Set by SyncController after a failed delete of this item that raised Status404Exception.
  /// </summary>
  public string StatusText = string.Empty;

  public SyncItem(StorageItem item)
  {
    this.item = item;
  }

  public SyncItem(StorageItem item, string subPath)
  {
    this.item = item;
    this.SubPath = subPath;
  }

  public string Path
  {
    get
    {
      // Physical, S3 and GBlob items, as well as any file, return the full path unchanged.
      if (this.item is PhysicalFilePath)
        return this.item.GetFullPath();
      if (this.item is S3Path)
        return this.item.GetFullPath();
      if (this.item is GBlob)
        return this.item.GetFullPath();
      if (this.IsFile)
        return this.item.GetFullPath();
      // For folders outside the listed types, the parent's full path is stripped from the start
      // of the item's full path to leave a relative path. This requires a parent.
      return StringTable.StringEntry107() + this.item.GetFullPath().Substring(this.item.GetParent().GetFullPath().Length);
    }
  }

  public string Name
  {
    get
    {
      // Every branch returns GetName(), so the type checks do not change the result.
      if (this.item is PhysicalFilePath)
        return this.item.GetName();
      if (this.item is S3Path)
        return this.item.GetName();
      if (this.item is GBlob)
        return this.item.GetName();
      return this.item.GetName();
    }
  }

  public long Size
  {
    get
    {
      // Folders and non-StorageFile items report 0. A file that is missing, or that throws while
      // being checked or read, also reports 0, so 0 cannot tell an empty file from an unreadable
      // one.
      if (this.item is StorageFolder)
        return 0;
      StorageFile file = this.item as StorageFile;
      if (file == null)
        return 0;
      try
      {
        return file.Exists() ? file.GetLength() : 0L;
      }
      catch (Status404Exception)
      {
        return 0L;
      }
      catch (InvalidOperationException)
      {
        return 0L;
      }
      catch (Exception)
      {
        return 0L;
      }
    }
  }

  public string ParentName
  {
    get
    {
      // FileItem entries use the parent's display name; all other items use its plain name.
      if (this.item is FileItem)
        return this.item.GetParent().GetDisplayName();
      return this.item.GetParent().GetName();
    }
  }

  public StorageItem Item
  {
    get
    {
      return this.item;
    }
    set
    {
      this.item = value;
    }
  }

  public DateTime ModifiedUtc
  {
    get
    {
      // Non-files read as MinValue. An ExcludedFolderItem is read without an existence check.
      // Physical, S3 and GBlob files are read only if they exist, and any other file type falls
      // through to MinValue.
      if (!this.IsFile)
        return DateTime.MinValue;
      ExcludedFolderItem excluded = this.item as ExcludedFolderItem;
      if (excluded != null)
        return excluded.GetModified().ToUniversalTime();
      PhysicalFileEntry physicalFile = this.item as PhysicalFileEntry;
      if (physicalFile != null)
      {
        try
        {
          // ToUniversalTime converts a value of Local or Unspecified kind as local time and
          // returns a value already marked Utc unchanged.
          return physicalFile.Exists() ? physicalFile.GetModified().ToUniversalTime() : DateTime.MinValue;
        }
        catch (Status404Exception)
        {
          return DateTime.MinValue;
        }
        catch (InvalidOperationException)
        {
          return DateTime.MinValue;
        }
        catch (Exception)
        {
          return DateTime.MinValue;
        }
      }
      S3FileEntry s3File = this.item as S3FileEntry;
      if (s3File != null)
      {
        try
        {
          return s3File.Exists() ? s3File.GetModified().ToUniversalTime() : DateTime.MinValue;
        }
        catch (Status404Exception)
        {
          return DateTime.MinValue;
        }
        catch (InvalidOperationException)
        {
          return DateTime.MinValue;
        }
        catch (Exception)
        {
          return DateTime.MinValue;
        }
      }
      GBlobFile blobFile = this.item as GBlobFile;
      if (blobFile != null)
      {
        try
        {
          return blobFile.Exists() ? blobFile.GetModified().ToUniversalTime() : DateTime.MinValue;
        }
        catch (Status404Exception)
        {
          return DateTime.MinValue;
        }
        catch (InvalidOperationException)
        {
          return DateTime.MinValue;
        }
        catch (Exception)
        {
          return DateTime.MinValue;
        }
      }
      return DateTime.MinValue;
    }
    set
    {
      // Only an ExcludedFolderItem stores a new modified time. For any other file, the value is
      // dropped.
      if (!this.IsFile)
        return;
      ExcludedFolderItem excluded = this.item as ExcludedFolderItem;
      if (excluded != null)
        excluded.SetModified(value);
    }
  }

  public DateTime CreatedUtc
  {
    get
    {
      if (!this.IsFile)
        return DateTime.MinValue;
      ExcludedFolderItem excluded = this.item as ExcludedFolderItem;
      if (excluded != null)
        return excluded.GetCreated().ToUniversalTime();
      // Unlike ModifiedUtc, any other file type is read through the base item, with the same
      // existence check and MinValue on error.
      try
      {
        return this.item.Exists() ? this.item.GetCreated().ToUniversalTime() : DateTime.MinValue;
      }
      catch (Status404Exception)
      {
        return DateTime.MinValue;
      }
      catch (InvalidOperationException)
      {
        return DateTime.MinValue;
      }
      catch (Exception)
      {
        return DateTime.MinValue;
      }
    }
    set
    {
      if (!this.IsFile)
        return;
      ExcludedFolderItem excluded = this.item as ExcludedFolderItem;
      if (excluded != null)
      {
        excluded.SetCreated(value);
        return;
      }
      // Files that are not excluded keep the value in the item's CreatedOverride.
      this.item.CreatedOverride = value;
    }
  }

  public bool IsFile
  {
    get
    {
      return this.item is StorageFile;
    }
  }

  public bool IsFolder
  {
    get
    {
      return this.item is StorageFolder;
    }
  }
}
