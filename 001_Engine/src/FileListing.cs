/*
 * Holds a flat list of file and folder records with path, timestamps, size, flags and other
 * metadata, and derives each entry's name from its path.
 */
using System;
using System.Collections.Generic;

public class FileListing
{
	public List<FileEntry> Entries = new List<FileEntry>();

	public class FileEntry
	{
		public string FullPath;

		public string Key;

		public DateTime Created;

		public DateTime Modified;

		public DateTime Accessed;

		public string GetFileName()
		{
			// With no separator found, separatorIndex is -1 and Remove(0, 0) returns the whole path; a
			// null FullPath throws.
			int separatorIndex = FullPath.LastIndexOf(StringTables.StringTable.StringEntry2(), StringComparison.CurrentCulture);
			// With the last separator at index 3, Remove(0, 4) drops it and everything before it,
			// leaving the final segment.
			return FullPath.Remove(0, separatorIndex + 1);
		}

		public int Index;

		public string Owner;

		public string Checksum;

		public EntryKind Kind;

		public long Size;

		public bool IsHidden;

		public bool IsSelected;

		public bool IsReadOnly;

		public string Version;

		public int Priority;

		public string Tag;

		public FileEntry()
		{
			// Index starts at -1 rather than the default 0.
			Index = -1;
		}
	}

	public enum EntryKind
	{
		File,
		Folder
	}
}
