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

    readonly List<SchemaEntry> schemaEntries = new List<SchemaEntry>();

    /// <summary>
    /// Sets the cache keys before the database is opened, so a state's BaseKey is already filled in
    /// before any later call looks up rows by it.
    /// </summary>
    public SqliteStore(SyncEngine dataStore)
    {
        // When CurrentState() is null, no keys are set, and the store still opens and upgrades the
        // database.
        SetCacheKeys(dataStore);

        if (connection == null)
        {
            connection = new SQLiteConnection(string.Format(
                StringTable.StringEntry3(), 
                ProductSettings.DatabaseFullPath
                ));
            connection.Open();
        }

        // Creates any missing tables, moves the stored schema stage forward, and then loads the
        // activity history into the engine.
        EnsureSchema(dataStore);
    }

    /// <summary>
    /// Derives the per-account keys as MD5 hex of the local root, cloud path, cloud type and unique
    /// name joined end to end. Changing any of these parts, or their order, gives new keys, so rows
    /// saved under the old BaseKey no longer match.
    /// </summary>
    public void SetCacheKeys(SyncEngine c)
    {
        if (c.CurrentState() != null)
        {
            string cloudType = c.CurrentState().CloudStorage.GetSettings().CloudType.ToString();

            string bucket2 = c.CurrentState().CloudUniqueName;

            // The base key has no suffix. The three marker keys below hash the same text with a
            // different string table suffix added, so all four keys differ from each other.
            c.CurrentState().BaseKey = TextEncoding.ComputeMd5Hex(c.CurrentState().LocalRootPath + c.CurrentState().CloudNormalPath + cloudType + bucket2);
            c.CurrentState().NormalMarkerPath = TextEncoding.ComputeMd5Hex(c.CurrentState().LocalRootPath + c.CurrentState().CloudNormalPath + cloudType + bucket2 + StringTable.StringEntry4());
            c.CurrentState().PauserMarkerPath = TextEncoding.ComputeMd5Hex(c.CurrentState().LocalRootPath + c.CurrentState().CloudNormalPath + cloudType + bucket2 + StringTable.StringEntry5());
            c.CurrentState().EncryptedMarkerPath = TextEncoding.ComputeMd5Hex(c.CurrentState().LocalRootPath + c.CurrentState().CloudNormalPath + cloudType + bucket2 + StringTable.StringEntry6());
        }
    }

    public SQLiteTransaction BeginTransaction()
    {
        return connection.BeginTransaction();
    }

    public void CommitTransaction(SQLiteTransaction transaction)
    {
        transaction.Commit();
    }

    public SQLiteTransaction PassThroughTransaction(SQLiteTransaction transaction)
    {
        return transaction;
    }

    public void EnsureSchema(SyncEngine c)
    {
        // These statements run on every start, outside any transaction, so each one has to be safe
        // to repeat on a database that already has its tables and indexes.
        string cmd = StringTable.StringEntry7();
        SQLiteCommand createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        cmd = StringTable.StringEntry8();
        createCmd = new SQLiteCommand(cmd, connection);
        createCmd.ExecuteNonQuery();

        string indexSrvAccUser = StringTable.StringEntry9();
        createCmd = new SQLiteCommand(indexSrvAccUser, connection);
        createCmd.ExecuteNonQuery();

        indexSrvAccUser = StringTable.StringEntry10();
        createCmd = new SQLiteCommand(indexSrvAccUser, connection);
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

        // Reads the stored stage rows. The code assumes the second row read carries the current
        // schema stage.
        SQLiteTransaction transacton = BeginTransaction();

        using (SQLiteCommand verCmd = CreateCommand(connection, StringTable.StringEntry14()))
        {
            try
            {
                using (SQLiteDataReader loverReader = verCmd.ExecuteReader())
                {
                    while (loverReader.Read())
                    {
                        string nameVer = loverReader[StringTable.StringEntry15()].ToString();
                        string valVer = loverReader[StringTable.StringEntry16()].ToString();

                        schemaEntries.Add(new SchemaEntry(nameVer, valVer));
                    }
                    loverReader.Close();
                }
            }
            catch (Exception exc)
            {
                Log.ErrorFormat4(StringTable.StringEntry17(), exc);
            }
        }
        
        CommitTransaction(transacton);

        // Fewer than two rows means the database is new. Both rows are written, and the stage is
        // set straight to the value that the last upgrade step also writes (StringEntry21), so a
        // new database skips every upgrade step.
        if (schemaEntries.Count < 2)
        {
            UpsertRecord(StringTable.StringEntry18(), StringTable.StringEntry19());
            UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry21());
        }
        else
        {
            // Upgrade chain. Each block checks the in-memory stage that the block before it set,
            // so a database at any older stage runs every later step in order during one start.
            // New steps must be added at the end, and must go from the current last value to a new
            // one.
            if (schemaEntries[1].Stage == StringTable.StringEntry22())
            {
                // Each step's statements run without a transaction. A statement that throws is
                // only logged, and the stage still moves forward, so that step is not tried again
                // on the next start.
                try
                {
                    cmd = StringTable.StringEntry23();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat4(StringTable.StringEntry24(), exc);
                }

                try
                {
                    cmd = StringTable.StringEntry25();
                    createCmd = new SQLiteCommand(cmd, connection);
                    createCmd.ExecuteNonQuery();
                }
                catch (Exception exc)
                {
                    Log.ErrorFormat4(StringTable.StringEntry26(), exc);
                }

                // The stored row is written first and then the in-memory copy, which lets the next
                // block in the chain match.
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry27());
                schemaEntries[1].Stage = StringTable.StringEntry27();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry27())
            {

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
                    Log.ErrorFormat4(StringTable.StringEntry31(), exc);
                }

                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry32());
                schemaEntries[1].Stage = StringTable.StringEntry32();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry32())
            {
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
                    Log.ErrorFormat4(StringTable.StringEntry35(), exc);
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
                    Log.ErrorFormat4(StringTable.StringEntry38(), exc);
                }
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry39());
                schemaEntries[1].Stage = StringTable.StringEntry39();
            }


            // This step only moves the stage forward and changes no tables.
            if (schemaEntries[1].Stage == StringTable.StringEntry39())
            {   
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry40());
                schemaEntries[1].Stage = StringTable.StringEntry40();
            }

            if (schemaEntries[1].Stage == StringTable.StringEntry40())
            {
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
                    Log.ErrorFormat4(StringTable.StringEntry43(), exc);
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
                    Log.ErrorFormat4(StringTable.StringEntry47(), exc);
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
                    Log.ErrorFormat4(StringTable.StringEntry50(), exc);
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
                    Log.ErrorFormat4(StringTable.StringEntry53(), exc);
                }
                // This ends on the same value that a new database gets, which closes the chain.
                UpsertRecord(StringTable.StringEntry20(), StringTable.StringEntry21());
                schemaEntries[1].Stage = StringTable.StringEntry21();
            }
        }
        // Each history row goes both into this engine's log and into the shared global log.
        // Calling this twice on the same engine would add the rows twice.
        transacton = BeginTransaction();

        using (SQLiteCommand noteCmd = CreateCommand(connection, StringTable.StringEntry54()))
        {
            try
            {
                using (SQLiteDataReader notetReader = noteCmd.ExecuteReader())
                {
                    while (notetReader.Read())
                    {
                        string cloudName = notetReader[StringTable.StringEntry55()].ToString();
                        string bucket = notetReader[StringTable.StringEntry56()].ToString();

                        string creatKey = notetReader[StringTable.StringEntry57()].ToString();
                        string deletKey = notetReader[StringTable.StringEntry58()].ToString();
                        // A missing or unreadable time becomes DateTime.MinValue instead of
                        // throwing.
                        var keyTime = ValueConverter.ToDateTimeOrDefault(notetReader[StringTable.StringEntry59()], DateTime.MinValue);

                        c.ActivityLog.Add(cloudName, bucket, creatKey, deletKey, keyTime);
                        SyncEngine.GlobalActivityLog.Add(cloudName, bucket, creatKey, deletKey, keyTime);
                    }
                    notetReader.Close();
                }
            }
            catch (Exception exc)
            {
                Log.ErrorFormat4(StringTable.StringEntry60(), exc);
            }
        }

        CommitTransaction(transacton);
    }
    
    /// <summary>
    /// Writes all activity entries inside one transaction. The first statement runs before any
    /// insert. A failing row is logged, and the remaining rows are still written.
    /// </summary>
    public void SaveMarkers(ActivityLog c)
    {   
        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand scheduleData = CreateCommand(connection, StringTable.StringEntry61()))
        {
            try
            {
                scheduleData.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                Log.ErrorFormat4(StringTable.StringEntry62(), exc);
            }
        } 
        
        for (int i = 0; i < c.Entries.Count; i++)
        {
            string date = c.Entries[i].Source;
            string name = c.Entries[i].Destination;
            string act = c.Entries[i].FileName;
            string descr = c.Entries[i].Status;
            string rule = ValueConverter.FormatDateTime(c.Entries[i].Timestamp);

            // The parameters are positional, so date, name, act, rule and descr must stay in the
            // same order as the placeholders in StringEntry63.
            SQLiteCommand scheduleData = CreateCommand(connection, StringTable.StringEntry63(),
                                           date, name, act, rule, descr);
            try
            {
                scheduleData.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                Log.ErrorFormat(StringTable.StringEntry64(), date, name, act, rule, descr, exc);
            }
            finally
            {
                if (scheduleData != null)
                    scheduleData.Dispose();
            }
        }

        CommitTransaction(transaction);
    }

    /// <summary>
    /// Returns the value of the last row read. A null value, no rows at all, or an error each give
    /// 0.
    /// </summary>
    public long GetSizeByKey(SyncEngine.SyncState c)
    {
        long droppedSize = 0;

        SQLiteTransaction transaction = BeginTransaction();
        
        using (SQLiteCommand maillistCmd = CreateCommand(connection, StringTable.StringEntry65(), c.BaseKey))
        {
            try
            {
                using (SQLiteDataReader maillistReader = maillistCmd.ExecuteReader())
                {
                    while (maillistReader.Read())
                    {
                        droppedSize = maillistReader[0] == DBNull.Value ? 0 : Convert.ToInt64(maillistReader[0]);
                    }
                    maillistReader.Close();
                }
            }
            catch
            {
                Log.Error(StringTable.StringEntry66());
            }
        }

        CommitTransaction(transaction);

        return droppedSize;
    }

    /// <summary>
    /// Behaves the same way as GetSizeByKey, but the query takes no parameters, and the state
    /// argument is not read.
    /// </summary>
    public long GetTotalSize(SyncEngine.SyncState c)
    {
        long active = 0;

        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand maillistCmd = CreateCommand(connection, StringTable.StringEntry67()))
        {
            try
            {
                using (SQLiteDataReader maillistReader = maillistCmd.ExecuteReader())
                {
                    while (maillistReader.Read())
                    {
                        active = maillistReader[0] == DBNull.Value ? 0 : Convert.ToInt64(maillistReader[0]);
                    }
                    maillistReader.Close();
                }
            }
            catch
            {
                Log.Error(StringTable.StringEntry66());
            }
        }

        CommitTransaction(transaction);

        return active;
    }

    /// <summary>
    /// The list is cleared before the read, so if the query fails the snapshot is left empty or
    /// partly filled, not as it was before.
    /// </summary>
    public void LoadEntries(SyncEngine.SyncState c)
    {   
        c.Snapshot.Entries.Clear();

        SQLiteTransaction transaction = BeginTransaction();

        using (SQLiteCommand themeCmd = CreateCommand(connection, StringTable.StringEntry68(), c.BaseKey))
        {
            try
            {
                using (SQLiteDataReader themeReader = themeCmd.ExecuteReader())
                {
                    while (themeReader.Read())
                    {
                        FileListing.FileEntry quota = new FileListing.FileEntry();

                        quota.FullPath = themeReader[StringTable.StringEntry69()].ToString();
                        // Missing times become DateTime.MinValue. All times are turned into UTC so
                        // they match the UTC values that UpsertFullRecord stores.
                        quota.Created = ValueConverter.ToDateTimeOrDefault(themeReader[StringTable.StringEntry70()], DateTime.MinValue).ToUniversalTime();
                        quota.Modified = ValueConverter.ToDateTimeOrDefault(themeReader[StringTable.StringEntry71()], DateTime.MinValue).ToUniversalTime();
                        quota.Accessed = ValueConverter.ToDateTimeOrDefault(themeReader[StringTable.StringEntry72()], DateTime.MinValue).ToUniversalTime(); 
                        quota.Owner = themeReader[StringTable.StringEntry73()].ToString();
                        // Every loaded entry is marked as a file. SaveEntries writes only entries
                        // that are not folders.
                        quota.Kind = FileListing.EntryKind.File;
                        quota.Size = Convert.ToInt64(themeReader[StringTable.StringEntry74()]);
                        quota.IsHidden = Convert.ToBoolean(themeReader[StringTable.StringEntry75()]);
                        quota.IsSelected = Convert.ToBoolean(themeReader[StringTable.StringEntry76()]);
                        quota.IsReadOnly = Convert.ToBoolean(themeReader[StringTable.StringEntry77()]);
                        quota.Version = themeReader[StringTable.StringEntry78()].ToString();
                        quota.Priority = Convert.ToInt32(themeReader[StringTable.StringEntry79()]);
                        quota.Tag = themeReader[StringTable.StringEntry58()].ToString();

                        c.Snapshot.Entries.Add(quota);
                    }
                    themeReader.Close();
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
    /// Parameters are added without names, in argument order, so callers must pass them in the
    /// order the query's placeholders expect. An empty or null query gives null, and the caller
    /// then fails when it calls Execute.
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
    /// Update first. Only when no row changed is a new row inserted. The update takes (val, name)
    /// and the insert takes (name, val), to match their own placeholders.
    /// </summary>
    public void UpsertRecord(string name, string val)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry81(), val, name);
        try
        {    
            int tmp = complexCmd.ExecuteNonQuery();
            if (tmp == 0)
            {
                SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry82(), name, val);
                try
                {
                    insCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry83() + name + StringTable.StringEntry84() + val);
                }
                finally
                {
                    if (insCmd != null)
                        insCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry85() + name + StringTable.StringEntry84() + val);
        }
        finally
        {
            if (complexCmd != null)
                complexCmd.Dispose();
        }
    }
    
    /// <summary>
    /// Returns AppState.ex when the row is missing, when its value cannot be read as a date, or
    /// when the query fails.
    /// </summary>
    public DateTime GetDateValue(string srvName)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry86(), srvName);

        try
        {
            DateTime res;
            using (SQLiteDataReader complexReader = complexCmd.ExecuteReader())
            {
                res = complexReader.Read() ? ValueConverter.ToDateTimeOrDefault(complexReader[StringTable.StringEntry87()], AppState.ex) : AppState.ex;
                complexReader.Close();
            }
            return res;
        }
        catch
        {
            Log.Error(StringTable.StringEntry88() + srvName);
            return AppState.ex;
        }
        finally
        {
            if (complexCmd != null)
                complexCmd.Dispose();
        }
    }
    
    /// <summary>
    /// The match is exact and case-sensitive against the enum member names. Any text that does not
    /// match, including an empty string, gives NotPresentInBase.
    /// </summary>
    public TorbeRo.Box.Engine.MarkerStatus ParseMarkerStatus(string var)
    {
        foreach (TorbeRo.Box.Engine.MarkerStatus item in Enum.GetValues (typeof (TorbeRo.Box.Engine.MarkerStatus)))
        {
            if (var == item.ToString())
                return item;
        }

        return MarkerStatus.NotPresentInBase;
    }

    /// <summary>
    /// Reads the same row as GetDateValue, using the same StringEntry86 query, but from a different
    /// column.
    /// </summary>
    public TorbeRo.Box.Engine.MarkerStatus GetMarkerStatus(string srvName)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry86(), srvName);

        try
        {
            TorbeRo.Box.Engine.MarkerStatus res;
            using (SQLiteDataReader complexReader = complexCmd.ExecuteReader())
            {
                res = complexReader.Read() ? ParseMarkerStatus(complexReader[StringTable.StringEntry89()].ToString()) : MarkerStatus.NotPresentInBase;
                complexReader.Close();
            }
            return res;
        }
        catch
        {
            Log.Error(StringTable.StringEntry90() + srvName);
            return TorbeRo.Box.Engine.MarkerStatus.NotPresentInBase;
        }
        finally
        {
            if (complexCmd != null)
                complexCmd.Dispose();
        }
    }

    /// <summary>
    /// Uses the same update-then-insert pattern. The name moves from the last parameter in the
    /// update to the first parameter in the insert.
    /// </summary>
    public void UpsertDateEntry(string srvName, DateTime curTime, string binName, string funcName)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry91(), ValueConverter.FormatDateTime(curTime),
                                     binName, funcName, srvName);
        try
        {
            int tmp = complexCmd.ExecuteNonQuery();
            if (tmp == 0)
            {
                SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry92(), srvName, ValueConverter.FormatDateTime(curTime),
                                         binName, funcName);
                try
                {
                    insCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry93() + srvName + StringTable.StringEntry84() + curTime);
                }
                finally
                {
                    if (insCmd != null)
                        insCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry94() + srvName + StringTable.StringEntry84() + curTime);
        }
        finally
        {
            if (complexCmd != null)
                complexCmd.Dispose();
        }
    }

    /// <summary>
    /// A missing row or a failed query gives 0, so a caller cannot tell a stored 0 from no value.
    /// </summary>
    public int GetIntValue(string name)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry86(), name);

        int res;
        try
        {
            using (SQLiteDataReader complexReader = complexCmd.ExecuteReader())
            {
                res = complexReader.Read() ? Convert.ToInt32(complexReader[StringTable.StringEntry95()]) : 0;
                complexReader.Close();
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
            if (complexCmd != null)
                complexCmd.Dispose();
        }

        return res;
    }

    /// <summary>
    /// Update-then-insert for a whole-number setting. The parameter order is (value, name) for the
    /// update and (name, value) for the insert.
    /// </summary>
    public void UpsertIntValue(string name, int typeRaw)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry97(), typeRaw, name);

        try
        {   
            int tmp = complexCmd.ExecuteNonQuery();
            if (tmp == 0)
            {
                SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry98(), name , typeRaw);
                try
                {
                    insCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry99() + name + StringTable.StringEntry84() + typeRaw);
                }
                finally
                {
                    if (insCmd != null)
                        insCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry100() + name + StringTable.StringEntry84() + typeRaw);
        }
        finally
        {
            if (complexCmd != null)
                complexCmd.Dispose();
        }
    }

    /// <summary>
    /// Update-then-insert that writes the type, time and two names at once. The key is last in the
    /// update and first in the insert.
    /// </summary>
    public void UpsertEntry(string srvName, int typeRaw, DateTime curTime, string binName, string funcName)
    {
        SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry101(), typeRaw, ValueConverter.FormatDateTime(curTime),
                                     binName, funcName, srvName);
        try
        {
            int tmp = complexCmd.ExecuteNonQuery();
            if (tmp == 0)
            {
                SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry102(), srvName, typeRaw, ValueConverter.FormatDateTime(curTime),
                                         binName, funcName);
                try
                {
                    insCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry103() + srvName + StringTable.StringEntry84() + typeRaw);
                }
                finally
                {
                    if (insCmd != null)
                        insCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry104() + srvName + StringTable.StringEntry84() + typeRaw);
        }
        finally
        {
            if (complexCmd != null) 
                complexCmd.Dispose();
        }
    }

    /// <summary>
    /// Returns true when no rows match, and stops at the first priority below typeId. An error is
    /// logged, and the method then returns whatever result it had so far.
    /// </summary>
    public bool AllValuesAtLeast(string cloudName, int typeId)
    {
        bool res = true;

        SQLiteTransaction transaction = BeginTransaction();

        SQLiteCommand themeCmd = CreateCommand(connection, StringTable.StringEntry68(), cloudName);

        try
        {
            using (SQLiteDataReader themeReader = themeCmd.ExecuteReader())
            {
                while (themeReader.Read())
                {
                    int resVal = Convert.ToInt32(themeReader[StringTable.StringEntry79()]);
                    if (resVal < typeId)
                    {
                        res = false;
                        break;
                    }
                }
                themeReader.Close();
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry105());
        }
        finally
        {
            if (themeCmd != null)
                themeCmd.Dispose();
        }

        CommitTransaction(transaction);

        return res;
    }

    /// <summary>
    /// All three times are turned into UTC before they are formatted. The bools are stored as the
    /// text from bool.ToString(), that is "True" or "False", and not as numbers.
    /// </summary>
    public void UpsertFullRecord(string fullName, SyncItem fileSysInfo, SyncItem entryInfo, string name, long size, bool emailAttach, bool extAttach, bool gZip, int status, string sendTo, string subject)
    {
        // Stores one of two string table entries depending on whether the item is a file.
        string directory = fileSysInfo.IsFile ? StringTable.StringEntry107() : StringTable.StringEntry106();
        string emailAttachStr = emailAttach.ToString();
        string extAttachStr = extAttach.ToString();
        string archiveStr = gZip.ToString();

        // The update sends the key columns (fullName, name) last, and the insert below sends
        // fullName first. Both orders must keep matching their own statements.
        SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry108(),
                                 ValueConverter.FormatDateTime(fileSysInfo.ModifiedUtc.ToUniversalTime()),
                                 ValueConverter.FormatDateTime(fileSysInfo.CreatedUtc.ToUniversalTime()),
                                 ValueConverter.FormatDateTime(entryInfo.CreatedUtc.ToUniversalTime()),
                                 directory,
                                 size,
                                 emailAttachStr,
                                 extAttachStr,
                                 archiveStr,
                                 sendTo,
                                 status,
                                 subject,
                                 fullName,
                                 name);
        try
        {   
            int tmp = insCmd.ExecuteNonQuery();
            if (tmp == 0)
            {
                SQLiteCommand complexCmd = CreateCommand(connection, StringTable.StringEntry109(), fullName,
                                             ValueConverter.FormatDateTime(fileSysInfo.ModifiedUtc.ToUniversalTime()),
                                             ValueConverter.FormatDateTime(fileSysInfo.CreatedUtc.ToUniversalTime()),
                                             ValueConverter.FormatDateTime(entryInfo.CreatedUtc.ToUniversalTime()),
                                             directory,
                                             name,
                                             size,
                                             emailAttachStr,
                                             extAttachStr,
                                             archiveStr,
                                             sendTo,
                                             status,
                                             subject);

                try
                {
                    complexCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry110() + fullName + StringTable.StringEntry111() + name);
                }
                finally
                {
                    if (complexCmd != null)
                        complexCmd.Dispose();
                }
            }
        }
        catch
        {
            Log.Error(StringTable.StringEntry112() + fullName + StringTable.StringEntry111() + name);
        }
        finally
        {
            if (insCmd != null)
                insCmd.Dispose();
        }
    }

    /// <summary>
    /// Changes only the two flags and the path of the row matching fullName. If no row matches,
    /// nothing is inserted.
    /// </summary>
    public void UpdateFlags(string fullName, string newPath, bool emailAttach, bool extAttach)
    {
        string emailAttachStr = emailAttach.ToString();
        string extAttachStr = extAttach.ToString();

        SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry113(), emailAttachStr, extAttachStr, newPath, fullName);

        try
        {
            insCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry114() + newPath + StringTable.StringEntry111() + fullName);
        }
        finally
        {
            if (insCmd != null)
                insCmd.Dispose();
        }
    }

    /// <summary>
    /// The stored path is built from SubPath by replacing every StringEntry106 with StringEntry2
    /// before the lookup.
    /// </summary>
    public void UpdateLocation(SyncItem fileSysInfo, string pathTo, long droppedSize)
    {
        string pathFrom = fileSysInfo.SubPath.Replace(StringTable.StringEntry106(), StringTable.StringEntry2());

        SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry115(),
                                 droppedSize,
                                 pathFrom,
                                 pathTo);

        try
        {
            insCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry116() + pathFrom + StringTable.StringEntry111() + pathTo);
        }
        finally
        {
            if (insCmd != null)
                insCmd.Dispose();
        }
    }

    /// <summary>
    /// Runs the same statement that SaveEntries uses for each file, with the two values passed in
    /// as given.
    /// </summary>
    public void ExecuteStatement(string fileName, string pathTo)
    {
        SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry117(), fileName, pathTo);

        try
        {
            insCmd.ExecuteNonQuery();
        }
        catch
        {
            Log.Error(StringTable.StringEntry118() + fileName + StringTable.StringEntry111() + pathTo);
        }
        finally
        {
            if (insCmd != null)
                insCmd.Dispose();
        }
    }

    /// <summary>
    /// Writes every non-folder entry under this state's BaseKey in one transaction. A row that
    /// fails is logged, and the rest are still written.
    /// </summary>
    public void SaveEntries(SyncEngine.SyncState c)
    {
        SQLiteTransaction transaction = BeginTransaction();
        
        foreach (FileListing.FileEntry quota in c.Snapshot.Entries)
        {
            if (quota.Kind != FileListing.EntryKind.Folder)
            {
                SQLiteCommand insCmd = CreateCommand(connection, StringTable.StringEntry117(), 
                                         quota.FullPath, c.BaseKey);
                try
                {
                    insCmd.ExecuteNonQuery();
                }
                catch
                {
                    Log.Error(StringTable.StringEntry119() + quota.FullPath + StringTable.StringEntry111() + c.BaseKey);
                }
                finally
                {
                    if (insCmd != null)
                        insCmd.Dispose();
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
        public string Table;
        public string Stage;

        public SchemaEntry(string a1, string a2)
        {
            Table = a1;
            Stage = a2;
        }
    }
}
