/*
 * Gives each fixed text through a parameterless method named by its number, so callers reach a
 * statement or message by that number alone; the numbers have gaps, and Resources2.StringTable
 * forwards a few of them under a second name. The SQL falls into groups: schema creation, upgrade
 * steps (ALTER and UPDATE), history, the entries snapshot, name/value settings and markers. Each
 * group has its own result column names and the log texts of its failures. A statement's "?" order
 * must match the order in which its caller binds values, and that order differs between some
 * INSERT and UPDATE pairs.
 */
namespace StringTables
{
    /// <summary>
    /// The engine's fixed texts: log messages, SQL of the sync database (SqliteStore) and the
    /// texts shown in the history. Statement parameters are anonymous "?" in the order the callers
    /// add them.
    /// </summary>
    public static class StringTable
    {
        // Bandwidth (BandwidthLimiter)
        public static string StringEntry0() => "Bandwidth limits applied: upload {0}, download {1} (KB/s)";
        public static string StringEntry1() => "unlimited";
        // Separator of stored paths; StringEntry106 is the other separator and marks folder rows.
        public static string StringEntry2() => "/";
        /// <summary>
        /// An ADO.NET connection string for SQLite: {0} is the database file path, for example
        /// "Data Source=/home/u/sync.db".
        /// </summary>
        public static string StringEntry3() => "Data Source={0}";
        public static string StringEntry4() => "#normal";
        public static string StringEntry5() => "#pauser";
        public static string StringEntry6() => "#encrypted";

        // Schema of a new database; every statement is safe to repeat.
        public static string StringEntry7() => "CREATE TABLE IF NOT EXISTS entries (fullpath TEXT NOT NULL, cachekey TEXT NOT NULL, created TEXT, modified TEXT, accessed TEXT, owner TEXT DEFAULT '', size INTEGER NOT NULL DEFAULT 0, hidden TEXT NOT NULL DEFAULT 'False', selected TEXT NOT NULL DEFAULT 'False', readonly TEXT NOT NULL DEFAULT 'False', version TEXT DEFAULT '', priority INTEGER NOT NULL DEFAULT 0, tag TEXT DEFAULT '')";
        public static string StringEntry8() => "CREATE TABLE IF NOT EXISTS settings (name TEXT PRIMARY KEY, value TEXT)";
        /// <summary>
        /// Allows only one row per (fullpath, cachekey) pair; StringEntry117's INSERT OR IGNORE
        /// depends on this index to skip a pair that already exists.
        /// </summary>
        public static string StringEntry9() => "CREATE UNIQUE INDEX IF NOT EXISTS ix_entries_path_key ON entries (fullpath, cachekey)";
        /// <summary>
        /// Serves the lookups by cachekey alone in StringEntry65 and StringEntry68.
        /// </summary>
        public static string StringEntry10() => "CREATE INDEX IF NOT EXISTS ix_entries_key ON entries (cachekey)";
        public static string StringEntry11() => "CREATE TABLE IF NOT EXISTS history (source TEXT, destination TEXT, filename TEXT, tag TEXT DEFAULT '', time TEXT)";
        /// <summary>
        /// name is the primary key, so a second INSERT of the same name fails; the marker
        /// statements below therefore come as UPDATE and INSERT pairs.
        /// </summary>
        public static string StringEntry12() => "CREATE TABLE IF NOT EXISTS markers (name TEXT PRIMARY KEY, type INTEGER NOT NULL DEFAULT 0, time TEXT, bin TEXT, func TEXT)";
        public static string StringEntry13() => "CREATE INDEX IF NOT EXISTS ix_history_time ON history (time)";
        /// <summary>
        /// ORDER BY rowid returns the settings in the order they were inserted.
        /// </summary>
        public static string StringEntry14() => "SELECT name, value FROM settings ORDER BY rowid";
        public static string StringEntry15() => "name";
        public static string StringEntry16() => "value";
        public static string StringEntry17() => "Reading the database version failed: {0}";
        public static string StringEntry18() => "DbVersion";
        public static string StringEntry19() => "1";
        public static string StringEntry20() => "SchemaStage";
        // Schema stages: 22 (oldest), 27, 32, 36, 39, 40, 44, 48, 51, then 21 (current).
        public static string StringEntry21() => "10";
        public static string StringEntry22() => "1";
        /// <summary>
        /// Unlike the CREATE ... IF NOT EXISTS statements, SQLite's ADD COLUMN fails when the
        /// column already exists, which is why each step has its own failure text.
        /// </summary>
        public static string StringEntry23() => "ALTER TABLE entries ADD COLUMN accessed TEXT";
        public static string StringEntry24() => "Schema step 1 (accessed) failed: {0}";
        public static string StringEntry25() => "ALTER TABLE entries ADD COLUMN owner TEXT DEFAULT ''";
        public static string StringEntry26() => "Schema step 1 (owner) failed: {0}";
        public static string StringEntry27() => "2";
        /// <summary>
        /// SQLite accepts NOT NULL in ADD COLUMN only together with a non-NULL DEFAULT; existing
        /// rows get 'False'.
        /// </summary>
        public static string StringEntry28() => "ALTER TABLE entries ADD COLUMN hidden TEXT NOT NULL DEFAULT 'False'";
        public static string StringEntry29() => "ALTER TABLE entries ADD COLUMN selected TEXT NOT NULL DEFAULT 'False'";
        public static string StringEntry30() => "ALTER TABLE entries ADD COLUMN readonly TEXT NOT NULL DEFAULT 'False'";
        public static string StringEntry31() => "Schema step 2 (flags) failed: {0}";
        public static string StringEntry32() => "3";
        public static string StringEntry33() => "ALTER TABLE entries ADD COLUMN version TEXT DEFAULT ''";
        public static string StringEntry34() => "ALTER TABLE entries ADD COLUMN priority INTEGER NOT NULL DEFAULT 0";
        public static string StringEntry35() => "Schema step 3 (version, priority) failed: {0}";
        public static string StringEntry36() => "4";
        public static string StringEntry37() => "ALTER TABLE entries ADD COLUMN tag TEXT DEFAULT ''";
        public static string StringEntry38() => "Schema step 4 (tag) failed: {0}";
        public static string StringEntry39() => "5";
        public static string StringEntry40() => "6";
        public static string StringEntry41() => "ALTER TABLE history ADD COLUMN tag TEXT DEFAULT ''";
        public static string StringEntry42() => "ALTER TABLE markers ADD COLUMN type INTEGER NOT NULL DEFAULT 0";
        public static string StringEntry43() => "Schema step 6 (history tag, marker type) failed: {0}";
        public static string StringEntry44() => "7";
        public static string StringEntry45() => "ALTER TABLE markers ADD COLUMN bin TEXT";
        public static string StringEntry46() => "ALTER TABLE markers ADD COLUMN func TEXT";
        public static string StringEntry47() => "Schema step 7 (marker names) failed: {0}";
        public static string StringEntry48() => "8";
        /// <summary>
        /// Any NULL size left in existing rows becomes 0, so later reads of size find a number.
        /// </summary>
        public static string StringEntry49() => "UPDATE entries SET size = 0 WHERE size IS NULL";
        public static string StringEntry50() => "Schema step 8 (sizes) failed: {0}";
        public static string StringEntry51() => "9";
        public static string StringEntry52() => "UPDATE entries SET priority = 0 WHERE priority IS NULL";
        public static string StringEntry53() => "Schema step 9 (priorities) failed: {0}";

        // History
        public static string StringEntry54() => "SELECT source, destination, filename, tag, time FROM history ORDER BY rowid";
        public static string StringEntry55() => "source";
        public static string StringEntry56() => "destination";
        public static string StringEntry57() => "filename";
        // Column of both history (event) and entries (tag).
        public static string StringEntry58() => "tag";
        public static string StringEntry59() => "time";
        public static string StringEntry60() => "Loading the history failed: {0}";
        public static string StringEntry61() => "DELETE FROM history";
        public static string StringEntry62() => "Clearing the stored history failed: {0}";
        /// <summary>
        /// time comes before tag here, unlike the column order of StringEntry11 and StringEntry54,
        /// so values must be bound as source, destination, filename, time, tag.
        /// </summary>
        public static string StringEntry63() => "INSERT INTO history (source, destination, filename, time, tag) VALUES (?, ?, ?, ?, ?)";
        /// <summary>
        /// {0} to {4} take the row's five values and {5} the error.
        /// </summary>
        public static string StringEntry64() => "Saving the history row {0} / {1} / {2} / {3} / {4} failed: {5}";

        // Snapshot of the files of a folder pair
        public static string StringEntry65() => "SELECT SUM(size) FROM entries WHERE cachekey = ?";
        public static string StringEntry66() => "Reading the stored size failed";
        /// <summary>
        /// Same sum over the rows of every cachekey.
        /// </summary>
        public static string StringEntry67() => "SELECT SUM(size) FROM entries";
        public static string StringEntry68() => "SELECT * FROM entries WHERE cachekey = ?";
        public static string StringEntry69() => "fullpath";
        public static string StringEntry70() => "created";
        public static string StringEntry71() => "modified";
        public static string StringEntry72() => "accessed";
        public static string StringEntry73() => "owner";
        public static string StringEntry74() => "size";
        public static string StringEntry75() => "hidden";
        public static string StringEntry76() => "selected";
        public static string StringEntry77() => "readonly";
        public static string StringEntry78() => "version";
        public static string StringEntry79() => "priority";
        public static string StringEntry80() => "Loading the stored file list failed";

        // Name/value rows
        public static string StringEntry81() => "UPDATE settings SET value = ? WHERE name = ?";
        public static string StringEntry82() => "INSERT INTO settings (name, value) VALUES (?, ?)";
        /// <summary>
        /// Carries no placeholder, so any detail has to be appended to it; StringEntry84 is a " = "
        /// joiner text.
        /// </summary>
        public static string StringEntry83() => "Inserting the database value failed: ";
        public static string StringEntry84() => " = ";
        public static string StringEntry85() => "Updating the database value failed: ";

        // Markers
        public static string StringEntry86() => "SELECT * FROM markers WHERE name = ?";
        public static string StringEntry87() => "time";
        public static string StringEntry88() => "Reading the marker date failed: ";
        public static string StringEntry89() => "bin";
        public static string StringEntry90() => "Reading the marker status failed: ";
        /// <summary>
        /// Leaves type untouched; StringEntry97 changes only type, and StringEntry101 sets all four
        /// fields.
        /// </summary>
        public static string StringEntry91() => "UPDATE markers SET time = ?, bin = ?, func = ? WHERE name = ?";
        /// <summary>
        /// type is left out, so a marker added this way gets the column default 0.
        /// </summary>
        public static string StringEntry92() => "INSERT INTO markers (name, time, bin, func) VALUES (?, ?, ?, ?)";
        public static string StringEntry93() => "Inserting the marker date failed: ";
        public static string StringEntry94() => "Updating the marker date failed: ";
        public static string StringEntry95() => "type";
        public static string StringEntry96() => "Reading the marker value failed: ";
        public static string StringEntry97() => "UPDATE markers SET type = ? WHERE name = ?";
        public static string StringEntry98() => "INSERT INTO markers (name, type) VALUES (?, ?)";
        public static string StringEntry99() => "Inserting the marker value failed: ";
        public static string StringEntry100() => "Updating the marker value failed: ";
        public static string StringEntry101() => "UPDATE markers SET type = ?, time = ?, bin = ?, func = ? WHERE name = ?";
        public static string StringEntry102() => "INSERT INTO markers (name, type, time, bin, func) VALUES (?, ?, ?, ?, ?)";
        public static string StringEntry103() => "Inserting the marker failed: ";
        public static string StringEntry104() => "Updating the marker failed: ";
        public static string StringEntry105() => "Checking the stored priorities failed";
        public static string StringEntry106() => "\\";
        public static string StringEntry107() => "";
        /// <summary>
        /// Eleven SET values, then fullpath and cachekey to pick the row: 13 parameters.
        /// </summary>
        public static string StringEntry108() => "UPDATE entries SET modified = ?, created = ?, accessed = ?, owner = ?, size = ?, hidden = ?, selected = ?, readonly = ?, version = ?, priority = ?, tag = ? WHERE fullpath = ? AND cachekey = ?";
        /// <summary>
        /// Also 13 parameters, but with cachekey sixth and modified before created, so this order
        /// differs from the UPDATE above.
        /// </summary>
        public static string StringEntry109() => "INSERT INTO entries (fullpath, modified, created, accessed, owner, cachekey, size, hidden, selected, readonly, version, priority, tag) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
        public static string StringEntry110() => "Inserting the file row failed: ";
        public static string StringEntry111() => " / ";
        public static string StringEntry112() => "Updating the file row failed: ";
        /// <summary>
        /// Matches on fullpath alone, so every row with the old path is changed, whatever its
        /// cachekey; if the new path already exists under the same cachekey, the unique index makes
        /// this statement fail.
        /// </summary>
        public static string StringEntry113() => "UPDATE entries SET hidden = ?, selected = ?, fullpath = ? WHERE fullpath = ?";
        public static string StringEntry114() => "Updating the file flags failed: ";
        public static string StringEntry115() => "UPDATE entries SET size = ? WHERE fullpath = ? AND cachekey = ?";
        public static string StringEntry116() => "Updating the file size failed: ";
        /// <summary>
        /// An existing (fullpath, cachekey) pair is left as it is; otherwise a row is added with
        /// the column defaults.
        /// </summary>
        public static string StringEntry117() => "INSERT OR IGNORE INTO entries (fullpath, cachekey) VALUES (?, ?)";
        public static string StringEntry118() => "Adding the file row failed: ";
        public static string StringEntry119() => "Saving the file list row failed: ";

        // History events (the tray's Resources.strHistoryEvent1..9 hold the same texts)
        public static string StringEntry120() => "Uploaded";
        public static string StringEntry121() => "Downloaded";
        public static string StringEntry122() => "Deleted from local folder";
        public static string StringEntry123() => "Deleted from cloud";
        public static string StringEntry124() => "Moved to Recycle Bin";
        public static string StringEntry125() => "Upload failed";
        public static string StringEntry126() => "Download failed";
        public static string StringEntry127() => "Local delete failed";
        public static string StringEntry128() => "Cloud delete failed";

        // Sync engine
        public static string StringEntry129() => "The account of the folder pair {0} is not registered.";
        public static string StringEntry130() => "The local folder {0} does not exist.";
        public static string StringEntry131() => "Cannot connect to the account {0}: {1}";
        public static string StringEntry132() => "The account {0} has no bucket selected.";
        /// <summary>
        /// {0:t} is the short time pattern of the current culture, for example "14:05" or "2:05
        /// PM".
        /// </summary>
        public static string StringEntry133() => "Synchronized at {0:t} ({1} in sync)";
        public static string StringEntry134() => "{0} file(s) synchronized";
        public static string StringEntry135() => "Synchronizing the folder pair {0} failed: {1}";
        public static string StringEntry136() => "Opening the sync database failed: {0}";
        public static string StringEntry137() => "Folder pair {0}: {1} upload(s), {2} download(s), {3} delete(s) queued";
        /// <summary>
        /// 0.## keeps at most two decimals and drops trailing zeros: 1.5 with "KB" gives "1.5 KB",
        /// and 2.0 gives "2 KB".
        /// </summary>
        public static string StringEntry138() => "{0:0.##} {1}";
        /// <summary>
        /// Unit words separated by spaces, from the smallest to the largest.
        /// </summary>
        public static string StringEntry139() => "B KB MB GB TB";
        public static string StringEntry140() => "The sync cycle failed: {0}";
        public static string StringEntry141() => "The storage folder of the folder pair {0} lost its sync marker: the pair is paused so that its local files are not deleted.";

        public static string StringEntry252() => "OK";
        /// <summary>
        /// Starts with a space and has no placeholder, so the number goes in front of it; the texts
        /// that follow take theirs through {0}.
        /// </summary>
        public static string StringEntry284() => " sec";
        public static string StringEntry285() => "{0} min";
        public static string StringEntry286() => "{0} hours";
        public static string StringEntry287() => "{0} days";
        public static string StringEntry302() => "Not found on the server";
        public static string StringEntry313() => "Starting the transfer queue failed: {0}";
        public static string StringEntry314() => "Handling a started transfer failed: {0}";
        public static string StringEntry315() => "Handling a finished transfer failed: {0}";
        public static string StringEntry316() => "{0}@{1}";
        public static string StringEntry317() => "Download of {0} is written as {1}";
        public static string StringEntry318() => "Queueing {0} -> {1}: {2}";
        public static string StringEntry319() => "Queueing a sync action failed: {0}";
        /// <summary>
        /// {0} is the shortcut that could not be created.
        /// </summary>
        public static string StringEntry357() => "Creating the shortcut {0} failed";
        public static string StringEntry358() => "TorbeRo.ico";
        /// <summary>
        /// {0} is the shortcut name, for example "Sync" gives "Sync.lnk".
        /// </summary>
        public static string StringEntry359() => "{0}.lnk";
        public static string StringEntry362() => "Getting the backup destinations failed";
        public static string StringEntry363() => "Reporting the used space failed";
        public static string StringEntry364() => "Configuring the account failed";
        /// <summary>
        /// Fourteen digits, the same length as the output of StringEntry367.
        /// </summary>
        public static string StringEntry365() => "99991231235959";
        public static string StringEntry366() => "Unreadable date value: ";
        /// <summary>
        /// Pads the first value to at least four digits and each of the other five to two, so 7
        /// becomes "07" and six values give a 14-digit string with no separators.
        /// </summary>
        public static string StringEntry367() => "{0:D4}{1:D2}{2:D2}{3:D2}{4:D2}{5:D2}";
        public static string StringEntry368() => "{0}";
    }
}
