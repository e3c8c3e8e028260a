/*
 * Stores sync state through one SQLite connection opened on ProductSettings.DatabaseFullPath:
 * values looked up by name, file records filtered by a base key, and history rows. The constructor
 * first derives the state's hashed keys, then opens the connection and runs EnsureSchema.
 * EnsureSchema executes fixed statements, reads the stored stage, steps it forward one migration
 * at a time and loads history into the engine. Every later read or write builds its statement with
 * CreateCommand, which binds arguments by position. Most writers update first and insert only when
 * no row changed. Errors are logged and swallowed, so reads fall back to defaults such as 0,
 * NotPresentInBase or AppState.MissingDate, and writes simply return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using TorbeRo.Box.Engine;
using StringTables;

/// <summary>
/// Class which working with database
/// </summary>
public class SqliteStore
{
    // Connection to SQLite DB
    readonly SQLiteConnection connection;

    public int DefaultTimeout = 15;

    /// <summary>
    /// Rows read by EnsureSchema from the query in StringEntry14, kept in the order that query
    /// returns them; index 1 holds the stage that drives the migration chain. The list is only ever
    /// appended to, so a second EnsureSchema call on the same instance still sees the first call's
    /// rows at index 0 and 1.
    /// </summary>
    readonly List<SchemaEntry> schemaEntries = new List<SchemaEntry>();

    /// <summary>
    /// Order matters: SetCacheKeys runs before any database work, so BaseKey and the marker values
    /// are set even if opening the connection throws, while EnsureSchema needs the open connection.
    /// A failure in Open or in one of the unguarded statements at the start of EnsureSchema
    /// propagates out of the constructor.
    /// </summary>
    public SqliteStore(SyncEngine engine)
    {
        SetCacheKeys(engine);

        if (connection == null)
        {
            // The connection string is StringEntry3 with ProductSettings.DatabaseFullPath
            // formatted into it through string.Format.
            connection = new SQLiteConnection(string.Format(
                StringTable.StringEntry3(), 
                ProductSettings.DatabaseFullPath
                ));
            connection.Open();
        }

        EnsureSchema(engine);
    }

    /// <summary>
    /// When CurrentState() returns null nothing is set. Otherwise all four values hash the same
    /// text, LocalRootPath + CloudNormalPath + cloud type text + CloudUniqueName joined with no
    /// separator. Each of the three marker values hashes that text plus its own string-table
    /// suffix.
    /// </summary>
    public void SetCacheKeys(SyncEngine engine)
    {
        if (engine.CurrentState() != null)
        {
            // The cloud type enters every key through its ToString text, so any change to that
            // text changes all four derived values and the records stored under the old BaseKey no
            // longer match.
            string cloudType = engine.CurrentState().CloudStorage.GetSettings().CloudType.ToString();

            string uniqueName = engine.CurrentState().CloudUniqueName;

            // BaseKey is the value that GetSizeByKey, LoadEntries and SaveEntries bind from the
            // state to select or tag file records.
            engine.CurrentState().BaseKey = TextEncoding.ComputeMd5Hex(engine.CurrentState().LocalRootPath + engine.CurrentState().CloudNormalPath + cloudType + uniqueName);
            engine.CurrentState().NormalMarkerPath = TextEncoding.ComputeMd5Hex(engine.CurrentState().LocalRootPath + engine.CurrentState().CloudNormalPath + cloudType + uniqueName + StringTable.StringEntry4());
            engine.CurrentState().PauserMarkerPath = TextEncoding.ComputeMd5Hex(engine.CurrentState().LocalRootPath + engine.CurrentState().CloudNormalPath + cloudType + uniqueName + StringTable.StringEntry5());
            engine.CurrentState().EncryptedMarkerPath = TextEncoding.ComputeMd5Hex(engine.CurrentState().LocalRootPath + engine.CurrentState().CloudNormalPath + cloudType + uniqueName + StringTable.StringEntry6());
        }
    }

    /// <summary>
    /// Every method in this class that begins a transaction also commits it before returning. None
    /// rolls back, even after a logged error.
    /// </summary>
    public SQLiteTransaction BeginTransaction()
    {
        return connection.BeginTransaction();
    }

    public void CommitTransaction(SQLiteTransaction transaction)
    {
        transaction.Commit();
    }

    /// <summary>
    /// Returns its argument unchanged, with no commit or other action on it.
    /// </summary>
    public SQLiteTransaction PassThroughTransaction(SQLiteTransaction transaction)
    {
        return transaction;
    }

    /// <summary>
    /// Needs the open connection and writes into schemaEntries, engine.ActivityLog and the static
    /// SyncEngine.History. It runs the fixed statements, then reads and advances the stored stage,
    /// then loads history, in that order.
    /// </summary>
    public void EnsureSchema(SyncEngine engine)
    {
        // These seven statements run unconditionally on every call and outside any try. An error
        // in any of them ends EnsureSchema, and the constructor, with an exception before the
        // stage is read.
        string cmd = StringTable.StringEntry7();
        SQLiteCommand createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        cmd = StringTable.StringEntry8();
        createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        string indexCmd = StringTable.StringEntry9();
        createCmd = new SQLiteCommand(indexCmd, connection);
        createCmd.ExecuteNonQuery();

        indexCmd = StringTable.StringEntry10();
        createCmd = new SQLiteCommand(indexCmd, connection);
        createCmd.ExecuteNonQuery();

        cmd = StringTable.StringEntry11();
        createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        cmd = StringTable.StringEntry12();
        createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        cmd = StringTable.StringEntry13();
        createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        // A read failure is logged and leaves schemaEntries with whatever rows came back before
        // it, and that count then decides which branch below runs.
        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand verCmd = CreateCommand(connection, StringTable.StringEntry14()))
        {
            try
            {
                using (SQLiteDataReader verReader = verCmd.ExecuteReader())
                {
                    while (verReader.Read())
                    {
                        // Each row gives a name from column StringEntry15 and a stage from column
                        // StringEntry16. ToString turns a DBNull value into an empty string rather
                        // than throwing.
                        string nameVer = verReader[StringTable.StringEntry15()].ToString();
                        string valVer = verReader[StringTable.StringEntry16()].ToString();

                        schemaEntries.Add(new SchemaEntry(nameVer, valVer));
                    }
                    verReader.Close();
                }
            }
            catch (Exception exc)
            {
                Log.ErrorFormat(StringTable.StringEntry17(), exc);
            }
        }
        
        CommitTransaction(transaction);

        // With fewer than two rows, for example a new database with none, both records are
        // written. The stage record gets StringEntry21, the same value the last migration step
        // below ends at, so a new database is recorded at the stage the chain finishes on.
        if (schemaEntries.Count < 2)
        {
            UpsertRecord(StringTable.StringEntry18(), StringTable.StringEntry19());
            UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry21());
        }
        else
        {
            // The chain treats the second row read as the stage row. UpsertRecord always writes it
            // under StringEntry20, but schemaEntries[1].Name is not checked. Each block compares
            // with the stage the previous block may have just set, so blocks fall through in
            // sequence: a database stored at StringEntry36 runs the StringEntry36, 39, 40, 44, 48
            // and 51 blocks in one call and ends at StringEntry21.
            if (schemaEntries[1].Stage == StringTable.StringEntry22())
            {
                // An error in a step is only logged, and the stage still advances below. Once the
                // new stage is stored, that step is not attempted again on a later start.
                try
                {
                    cmd = StringTable.StringEntry23();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry24(), exc);
                }

                try
                {
                    cmd = StringTable.StringEntry25();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry26(), exc);
                }

                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry27());
                // The in-memory stage is updated as well as the stored one, and that is what lets
                // the next if block run within this same call.
                schemaEntries[1].Stage = StringTable.StringEntry27();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry27())
            {

                // The three statements share one try, so a failure in the first skips the other
                // two, while the stage still moves on to StringEntry32.
                try
                {
                    cmd = StringTable.StringEntry28();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();

                    cmd = StringTable.StringEntry29();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();

                    cmd = StringTable.StringEntry30();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry31(), exc);
                }

                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry32());
                schemaEntries[1].Stage = StringTable.StringEntry32();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry32())
            {
                // Both statements share one try, so if the first throws, the second never runs.
                try
                {
                    cmd = StringTable.StringEntry33();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();

                    cmd = StringTable.StringEntry34();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry35(), exc);
                }
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry36());
                schemaEntries[1].Stage = StringTable.StringEntry36();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry36())
            {
                try
                {
                    cmd = StringTable.StringEntry37();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry38(), exc);
                }
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry39());
                schemaEntries[1].Stage = StringTable.StringEntry39();
            }


            // This step runs no statements. It only moves the stage from StringEntry39 to
            // StringEntry40, both in the database and in memory.
            if (schemaEntries[1].Stage == StringTable.StringEntry39())
            {   
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry40());
                schemaEntries[1].Stage = StringTable.StringEntry40();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry40())
            {
                // As in the earlier two-statement steps, one try covers both statements, so the
                // second is skipped when the first fails.
                try
                {
                    cmd = StringTable.StringEntry41();
                    createCmd = new SQLiteCommand( cmd , connection);
                    createCmd.ExecuteNonQuery();

                    cmd = StringTable.StringEntry42();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry43(), exc);
                }

                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry44());
                schemaEntries[1].Stage = StringTable.StringEntry44();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry44())
            {
                try
                {
                    cmd = StringTable.StringEntry45();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();

                    cmd = StringTable.StringEntry46();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry47(), exc);
                }

                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry48());
                schemaEntries[1].Stage = StringTable.StringEntry48();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry48())
            {
                try
                {
                    cmd = StringTable.StringEntry49();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry50(), exc);
                }
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry51());
                schemaEntries[1].Stage = StringTable.StringEntry51();
            }


            if (schemaEntries[1].Stage == StringTable.StringEntry51())
            {
                try
                {
                    cmd = StringTable.StringEntry52();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat(StringTable.StringEntry53(), exc);
                }
                // The last step sets the stage to StringEntry21, the same value that is written
                // for a new database, and no block below this one compares against it.
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry21());
                schemaEntries[1].Stage = StringTable.StringEntry21();
            }
        }
        // History is read on every call, after the stage work, including right after a new
        // database has been set up.
        transaction = BeginTransaction();

        using (SQLiteCommand historyCmd = CreateCommand(connection, StringTable.StringEntry54()))
        {
            try
            {
                using (SQLiteDataReader historyReader = historyCmd.ExecuteReader())
                {
                    while (historyReader.Read())
                    {
                        string source = historyReader[StringTable.StringEntry55()].ToString();
                        string destination = historyReader[StringTable.StringEntry56()].ToString();

                        string fileName = historyReader[StringTable.StringEntry57()].ToString();
                        string status = historyReader[StringTable.StringEntry58()].ToString();
                        // ToDateTimeOrDefault is given DateTime.MinValue as the fallback for the
                        // time column.
                        var time = ValueConverter.ToDateTimeOrDefault(historyReader[StringTable.StringEntry59()], DateTime.MinValue);

                        // Each row goes both to this engine's ActivityLog and to the static
                        // SyncEngine.History, so the two start with the same rows. A read error
                        // leaves both holding the rows added before it.
                        engine.ActivityLog.Add(source, destination, fileName, status, time);
                        SyncEngine.History.Add(source, destination, fileName, status, time);
                    }
                    historyReader.Close();
                }
            }
            catch (Exception exc)
            {
                Log.ErrorFormat(StringTable.StringEntry60(), exc);
            }
        }

        CommitTransaction(transaction);
    }
    
    /// <summary>
    /// Replaces the stored history: StringEntry61 runs first, then each entry of activityLog is
    /// inserted, all between one begin and commit. If the first statement fails, it is logged and
    /// the inserts still run.
    /// </summary>
    public void SaveHistory(ActivityLog activityLog)
    {   
        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand clearCmd = CreateCommand(connection, StringTable.StringEntry61()))
        {
            try
            {
                clearCmd.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                Log.ErrorFormat(StringTable.StringEntry62(), exc);
            }
        } 
        
        // An insert that fails is logged with all its values, and the loop goes on, so the saved
        // history can lack single rows while the rest are kept.
        for (int i = 0; i < activityLog.Entries.Count; i++)
        {
            string source = activityLog.Entries[i].Source;
            string destination = activityLog.Entries[i].Destination;
            string fileName = activityLog.Entries[i].FileName;
            string status = activityLog.Entries[i].Status;
            // The timestamp is stored as the text from ValueConverter.FormatDateTime, and
            // EnsureSchema reads it back through ToDateTimeOrDefault.
            string time = ValueConverter.FormatDateTime(activityLog.Entries[i].Timestamp);

            // The parameters are positional, so source, destination, fileName, time and status must
            // stay in the same order as the placeholders in StringEntry63.
            SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry63(),
                                           source, destination, fileName, time, status);
            try
            {
                insertCmd.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                Log.ErrorFormat(StringTable.StringEntry64(), source, destination, fileName, time, status, exc);
            }
            finally
            {
                if (insertCmd != null)
                    insertCmd.Dispose();
            }
        }

        CommitTransaction(transaction);
    }

    /// <summary>
    /// Reads column 0 of StringEntry65 with state.BaseKey bound. When several rows come back, the
    /// last one wins, and a DBNull value counts as 0. On an error, the value read so far, 0 when
    /// nothing was read, is returned.
    /// </summary>
    public long GetSizeByKey(SyncEngine.SyncState state)
    {
        long size = 0;

        SQLiteTransaction transaction = BeginTransaction();
        
        using (SQLiteCommand sizeCmd = CreateCommand(connection, StringTable.StringEntry65(), state.BaseKey))
        {
            try
            {
                using (SQLiteDataReader sizeReader = sizeCmd.ExecuteReader())
                {
                    while (sizeReader.Read())
                    {
                        // The DBNull check is needed because Convert.ToInt64 would throw on
                        // DBNull.Value.
                        size = sizeReader[0] == DBNull.Value ? 0 : Convert.ToInt64(sizeReader[0]);
                    }
                    sizeReader.Close();
                }
            }
            catch
            {
                Log.Error(StringTable.StringEntry66());
            }
        }

        CommitTransaction(transaction);

        return size;
    }

    /// <summary>
    /// Works like GetSizeByKey, but the statement StringEntry67 is bound with no parameter, and
    /// errors log the same message, StringEntry66.
    /// </summary>
    public long GetTotalSize(SyncEngine.SyncState state)
    {
        long size = 0;

        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand sizeCmd = CreateCommand(connection, StringTable.StringEntry67()))
        {
            try
            {
                using (SQLiteDataReader sizeReader = sizeCmd.ExecuteReader())
                {
                    while (sizeReader.Read())
                    {
                        size = sizeReader[0] == DBNull.Value ? 0 : Convert.ToInt64(sizeReader[0]);
                    }
                    sizeReader.Close();
                }
            }
            catch
            {
                Log.Error(StringTable.StringEntry66());
            }
        }

        CommitTransaction(transaction);

        return size;
    }

    /// <summary>
    /// The snapshot is cleared before reading, so after an error it holds only the rows read before
    /// the failure, not the previous list.
    /// </summary>
    public void LoadEntries(SyncEngine.SyncState state)
    {   
        state.Snapshot.Entries.Clear();

        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand entryCmd = CreateCommand(connection, StringTable.StringEntry68(), state.BaseKey))
        {
            try
            {
                using (SQLiteDataReader entryReader = entryCmd.ExecuteReader())
                {
                    while (entryReader.Read())
                    {
                        FileListing.FileEntry entry = new FileListing.FileEntry();

                        entry.FullPath = entryReader[StringTable.StringEntry69()].ToString();
                        // Each date falls back to DateTime.MinValue when it cannot be read, and is
                        // then converted with ToUniversalTime.
                        entry.Created = ValueConverter.ToDateTimeOrDefault(entryReader[StringTable.StringEntry70()], DateTime.MinValue).ToUniversalTime();
                        entry.Modified = ValueConverter.ToDateTimeOrDefault(entryReader[StringTable.StringEntry71()], DateTime.MinValue).ToUniversalTime();
                        entry.Accessed = ValueConverter.ToDateTimeOrDefault(entryReader[StringTable.StringEntry72()], DateTime.MinValue).ToUniversalTime(); 
                        entry.Owner = entryReader[StringTable.StringEntry73()].ToString();
                        // Every loaded record is marked as a file. SaveEntries writes only entries
                        // that are not folders.
                        entry.Kind = FileListing.EntryKind.File;
                        // Size and Priority go through Convert, so a DBNull in either column
                        // throws, which ends the whole load and is logged without detail.
                        entry.Size = Convert.ToInt64(entryReader[StringTable.StringEntry74()]);
                        // The flag columns are read with Convert.ToBoolean. UpsertFullRecord and
                        // UpdateFlags write them as bool.ToString() text, "True" or "False", which
                        // Convert.ToBoolean parses back.
                        entry.IsHidden = Convert.ToBoolean(entryReader[StringTable.StringEntry75()]);
                        entry.IsSelected = Convert.ToBoolean(entryReader[StringTable.StringEntry76()]);
                        entry.IsReadOnly = Convert.ToBoolean(entryReader[StringTable.StringEntry77()]);
                        entry.Version = entryReader[StringTable.StringEntry78()].ToString();
                        entry.Priority = Convert.ToInt32(entryReader[StringTable.StringEntry79()]);
                        // Tag is read from the column named by StringEntry58, the same name that
                        // EnsureSchema uses for the history status.
                        entry.Tag = entryReader[StringTable.StringEntry58()].ToString();

                        state.Snapshot.Entries.Add(entry);
                    }
                    entryReader.Close();
                }
            }
            catch
            {
                Log.Error(StringTable.StringEntry80());
            }
        }

        CommitTransaction(transaction);
    }

    /// <summary>
    /// Adds one unnamed parameter per extra argument, in argument order. Each statement's
    /// placeholders must therefore be positional, and callers must pass values in placeholder
    /// order. A null or empty query makes this return null, and the caller's first use of it then
    /// throws inside that caller's try.
    /// </summary>
    static SQLiteCommand CreateCommand(SQLiteConnection connection, string query, params object[] cmdParameters)
    {

        SQLiteCommand command = new SQLiteCommand(query, connection);
        if (string.IsNullOrEmpty(query))
        {
            return null;
        }

        foreach (var item in cmdParameters)
        {
            SQLiteParameter param = command.CreateParameter();
            param.Value = item;
            command.Parameters.Add(param);
        }
        return command;
    }

    /// <summary>
    /// Update first: StringEntry81 gets (val, name), and only when it changes no row does
    /// StringEntry82 insert (name, val). If the update itself throws, the insert is skipped and
    /// only the outer message is logged.
    /// </summary>
    public void UpsertRecord(string name, string val)
    {
        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry81(), val, name);
        try
        {    
            if (updateCmd.ExecuteNonQuery() == 0)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry82(), name, val);
                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry83() + name + StringTable.StringEntry84() + val);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry85() + name + StringTable.StringEntry84() + val);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }
    
    /// <summary>
    /// Returns AppState.MissingDate when the row is missing, when its value cannot be read as a date, or
    /// when the query fails.
    /// </summary>
    public DateTime GetDateValue(string name)
    {
        SQLiteCommand selectCmd = CreateCommand(connection, StringTable.StringEntry86(), name);

        try
        {
            DateTime res;
            using (SQLiteDataReader reader = selectCmd.ExecuteReader())
            {
                // Read() returning false, meaning no row for this name, gives AppState.MissingDate
                // without touching the column.
                res = reader.Read() ? ValueConverter.ToDateTimeOrDefault(reader[StringTable.StringEntry87()], AppState.MissingDate) : AppState.MissingDate;
                reader.Close();
            }
            return res;
        }
        catch
        {
            Log.Error(StringTable.StringEntry88() + name);
            return AppState.MissingDate;
        }
        finally
        {
            if (selectCmd != null)
                selectCmd.Dispose();
        }
    }
    
    /// <summary>
    /// Matches the text exactly, case included, against each member name of MarkerStatus. For
    /// example, "notpresentinbase", an empty string or null matches none and gives
    /// NotPresentInBase.
    /// </summary>
    public TorbeRo.Box.Engine.MarkerStatus ParseMarkerStatus(string text)
    {
        foreach (TorbeRo.Box.Engine.MarkerStatus item in Enum.GetValues (typeof (TorbeRo.Box.Engine.MarkerStatus)))
        {
            if (text == item.ToString())
                return item;
        }

        return MarkerStatus.NotPresentInBase;
    }

    /// <summary>
    /// Uses the same select as GetDateValue and GetIntValue, StringEntry86, but reads column
    /// StringEntry89. A missing row or any error gives NotPresentInBase, the same value an unknown
    /// text gives in ParseMarkerStatus.
    /// </summary>
    public TorbeRo.Box.Engine.MarkerStatus GetMarkerStatus(string name)
    {
        SQLiteCommand selectCmd = CreateCommand(connection, StringTable.StringEntry86(), name);

        try
        {
            TorbeRo.Box.Engine.MarkerStatus res;
            using (SQLiteDataReader reader = selectCmd.ExecuteReader())
            {
                res = reader.Read() ? ParseMarkerStatus(reader[StringTable.StringEntry89()].ToString()) : MarkerStatus.NotPresentInBase;
                reader.Close();
            }
            return res;
        }
        catch
        {
            Log.Error(StringTable.StringEntry90() + name);
            return TorbeRo.Box.Engine.MarkerStatus.NotPresentInBase;
        }
        finally
        {
            if (selectCmd != null)
                selectCmd.Dispose();
        }
    }

    /// <summary>
    /// Same update-then-insert pattern as UpsertRecord: the update binds the formatted time,
    /// binName, funcName and then name, while the insert puts name first. The log messages show
    /// curTime itself, not the formatted text.
    /// </summary>
    public void UpsertDateEntry(string name, DateTime curTime, string binName, string funcName)
    {
        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry91(), ValueConverter.FormatDateTime(curTime),
                                     binName, funcName, name);
        try
        {
            if (updateCmd.ExecuteNonQuery() == 0)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry92(), name, ValueConverter.FormatDateTime(curTime),
                                         binName, funcName);
                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry93() + name + StringTable.StringEntry84() + curTime);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry94() + name + StringTable.StringEntry84() + curTime);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }

    /// <summary>
    /// A missing row returns 0, and so does an error. A DBNull value also ends as 0, because
    /// Convert.ToInt32 throws on it and the catch sets 0. A stored 0 returns the same value, so a
    /// caller cannot tell these cases apart from the result.
    /// </summary>
    public int GetIntValue(string name)
    {
        SQLiteCommand selectCmd = CreateCommand(connection, StringTable.StringEntry86(), name);

        int res;
        try
        {
            using (SQLiteDataReader reader = selectCmd.ExecuteReader())
            {
                res = reader.Read() ? Convert.ToInt32(reader[StringTable.StringEntry95()]) : 0;
                reader.Close();
            }
        }
        catch
        {
            res = 0;
            Log.Error(StringTable.StringEntry96() + name);
            return res;
        }
        finally
        {
            if (selectCmd != null)
                selectCmd.Dispose();
        }

        return res;
    }

    /// <summary>
    /// typeRaw is bound as an int: first in the update, which filters by name, and second in the
    /// insert, after name.
    /// </summary>
    public void UpsertIntValue(string name, int typeRaw)
    {
        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry97(), typeRaw, name);

        try
        {   
            if (updateCmd.ExecuteNonQuery() == 0)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry98(), name , typeRaw);
                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry99() + name + StringTable.StringEntry84() + typeRaw);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry100() + name + StringTable.StringEntry84() + typeRaw);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }

    /// <summary>
    /// Writes the int, the formatted time, binName and funcName into the row keyed by name,
    /// inserting a new row only when the update changes none.
    /// </summary>
    public void UpsertEntry(string name, int typeRaw, DateTime curTime, string binName, string funcName)
    {
        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry101(), typeRaw, ValueConverter.FormatDateTime(curTime),
                                     binName, funcName, name);
        try
        {
            if (updateCmd.ExecuteNonQuery() == 0)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry102(), name, typeRaw, ValueConverter.FormatDateTime(curTime),
                                         binName, funcName);
                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry103() + name + StringTable.StringEntry84() + typeRaw);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry104() + name + StringTable.StringEntry84() + typeRaw);
        }
        finally
        {
            if (updateCmd != null) 
                updateCmd.Dispose();
        }
    }

    /// <summary>
    /// Returns true when no rows match, and stops at the first priority below minPriority. An error
    /// is logged, and the method then returns whatever result it had so far.
    /// </summary>
    public bool AllValuesAtLeast(string baseKey, int minPriority)
    {
        bool res = true;

        SQLiteTransaction transaction = BeginTransaction();

        // Runs StringEntry68, the query LoadEntries runs, so it checks the same records
        // LoadEntries would load for that key.
        SQLiteCommand entryCmd = CreateCommand(connection, StringTable.StringEntry68(), baseKey);

        try
        {
            using (SQLiteDataReader entryReader = entryCmd.ExecuteReader())
            {
                while (entryReader.Read())
                {
                    // Example: with minPriority 3 and rows of priority 5, 2 and 7, the loop stops
                    // at 2 and returns false, and the 7 is never read. A DBNull priority throws
                    // here and ends in the catch.
                    int priority = Convert.ToInt32(entryReader[StringTable.StringEntry79()]);
                    if (priority < minPriority)
                    {
                        res = false;
                        break;
                    }
                }
                entryReader.Close();
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry105());
        }
        finally
        {
            if (entryCmd != null)
                entryCmd.Dispose();
        }

        CommitTransaction(transaction);

        return res;
    }

    public void UpsertFullRecord(string fullName, SyncItem fileSysInfo, SyncItem entryInfo, string baseKey, long size, bool hidden, bool selected, bool readOnly, int priority, string version, string tag)
    {
        // directory holds StringEntry107 for a file and StringEntry106 otherwise, and is written
        // with the rest of the record.
        string directory = fileSysInfo.IsFile ? StringTable.StringEntry107() : StringTable.StringEntry106();
        // Flags are bound as bool.ToString() text, "True" or "False", which LoadEntries turns back
        // into bools.
        string hiddenStr = hidden.ToString();
        string selectedStr = selected.ToString();
        string readOnlyStr = readOnly.ToString();

        // The update sends the key columns (fullName, baseKey) last, and the insert below sends
        // fullName first. Both orders must keep matching their own statements.
        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry108(),
                                 ValueConverter.FormatDateTime(fileSysInfo.ModifiedUtc.ToUniversalTime()),
                                 ValueConverter.FormatDateTime(fileSysInfo.CreatedUtc.ToUniversalTime()),
                                 ValueConverter.FormatDateTime(entryInfo.CreatedUtc.ToUniversalTime()),
                                 directory,
                                 size,
                                 hiddenStr,
                                 selectedStr,
                                 readOnlyStr,
                                 version,
                                 priority,
                                 tag,
                                 fullName,
                                 baseKey);
        try
        {   
            // Zero rows changed means no record yet matches this fullName and baseKey, so one is
            // inserted. If the update throws, the insert is not tried.
            if (updateCmd.ExecuteNonQuery() == 0)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry109(), fullName,
                                             ValueConverter.FormatDateTime(fileSysInfo.ModifiedUtc.ToUniversalTime()),
                                             ValueConverter.FormatDateTime(fileSysInfo.CreatedUtc.ToUniversalTime()),
                                             ValueConverter.FormatDateTime(entryInfo.CreatedUtc.ToUniversalTime()),
                                             directory,
                                             baseKey,
                                             size,
                                             hiddenStr,
                                             selectedStr,
                                             readOnlyStr,
                                             version,
                                             priority,
                                             tag);

                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry110() + fullName + StringTable.StringEntry111() + baseKey);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry112() + fullName + StringTable.StringEntry111() + baseKey);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }

    /// <summary>
    /// Writes hidden, selected and the new path to rows matching fullName only; baseKey takes no
    /// part. The affected-row count is not checked, so when no row matches, nothing changes and
    /// nothing is logged.
    /// </summary>
    public void UpdateFlags(string fullName, string newPath, bool hidden, bool selected)
    {
        string hiddenStr = hidden.ToString();
        string selectedStr = selected.ToString();

        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry113(), hiddenStr, selectedStr, newPath, fullName);

        try
        {
            updateCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry114() + newPath + StringTable.StringEntry111() + fullName);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }

    public void UpdateSize(SyncItem fileSysInfo, string baseKey, long size)
    {
        // Each occurrence of StringEntry106 in SubPath is replaced by StringEntry2, and the result
        // is the path that StringEntry115 matches together with baseKey.
        string fullPath = fileSysInfo.SubPath.Replace(StringTable.StringEntry106(), StringTable.StringEntry2());

        SQLiteCommand updateCmd = CreateCommand(connection, StringTable.StringEntry115(),
                                 size,
                                 fullPath,
                                 baseKey);

        try
        {
            updateCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry116() + fullPath + StringTable.StringEntry111() + baseKey);
        }
        finally
        {
            if (updateCmd != null)
                updateCmd.Dispose();
        }
    }

    /// <summary>
    /// Runs StringEntry117 for a single path and key. It is the same statement SaveEntries runs per
    /// entry, but here without beginning a transaction.
    /// </summary>
    public void ExecuteStatement(string fullPath, string baseKey)
    {
        SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry117(), fullPath, baseKey);

        try
        {
            insertCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry118() + fullPath + StringTable.StringEntry111() + baseKey);
        }
        finally
        {
            if (insertCmd != null)
                insertCmd.Dispose();
        }
    }

    /// <summary>
    /// Entries that are folders are skipped. Each other entry gets one StringEntry117 run with its
    /// FullPath and state.BaseKey, all between one begin and commit. A failed entry is logged and
    /// the rest continue.
    /// </summary>
    public void SaveEntries(SyncEngine.SyncState state)
    {
        SQLiteTransaction transaction = BeginTransaction();
        
        foreach (FileListing.FileEntry entry in state.Snapshot.Entries)
        {
            if (entry.Kind != FileListing.EntryKind.Folder)
            {
                SQLiteCommand insertCmd = CreateCommand(connection, StringTable.StringEntry117(), 
                                         entry.FullPath, state.BaseKey);
                try
                {
                    insertCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry119() + entry.FullPath + StringTable.StringEntry111() + state.BaseKey);
                }
                finally
                {
                    if (insertCmd != null)
                        insertCmd.Dispose();
                }
            }
        }

        CommitTransaction(transaction);
    }

    /// <summary>
    /// Class which keeps versions of stored data in database 
    /// </summary>
    public class SchemaEntry
    {
        public string Name;
        /// <summary>
        /// EnsureSchema changes Stage in place after each migration step, so during that call it
        /// tracks the value just stored.
        /// </summary>
        public string Stage;

        public SchemaEntry(string name, string stage)
        {
            Name = name;
            Stage = stage;
        }
    }
}
