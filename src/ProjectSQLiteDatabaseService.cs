using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using SQLite;
using Melsatra.Data;

/// <summary>
/// Opens the user database with the shipped game data attached, on one connection where both
/// answer to their plain table names. Connected is raised each time the connection opens.
/// </summary>
public class ProjectSQLiteDatabaseService
{
    public event Action<SQLiteConnection> Connected;
    public event Action Disconnected;

    public SQLiteConnection Connection { get; private set; }

    string _userDb;
    string _appDb;

    public void Init(string userDb = "user.gamedata", string appDb = "app.gamedata")
    {
        _userDb = userDb;
        _appDb = appDb;
        // The shipped game data replaces the copy of an earlier version.
        GetFilePath(appDb, true);
        Connect();
    }

    public void Connect()
    {
        Connection = new SQLiteConnection(GetFilePath(_userDb, false));
        Connection.Execute("ATTACH DATABASE ? AS app", GetFilePath(_appDb, false));
        if (Connected != null)
        {
            Connected(Connection);
        }
    }

    public void Disconnect()
    {
        if (Connection == null)
        {
            return;
        }
        Connection.Close();
        Connection = null;
        if (Disconnected != null)
        {
            Disconnected();
        }
    }

    /// <summary>
    /// Makes the user tables that the current version lacks, and adds their missing columns, from
    /// the record classes. The game data's tables are left as shipped.
    /// </summary>
    public void Upgrade(IList<int> previousVersion)
    {
        var appTables = Connection.QueryScalars<string>("SELECT name FROM app.sqlite_master WHERE type = 'table'");
        var recordTypes = typeof(ProjectSQLiteDatabaseService).Assembly.GetTypes()
            .Where(t => typeof(IDataAccessObject).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);
        foreach (var type in recordTypes)
        {
            if (!appTables.Contains(Connection.GetMapping(type).TableName))
            {
                Connection.CreateTable(type);
            }
        }
    }

    /// <summary>
    /// The file's path in the data folder. With replace, a copy there is put back to how the game
    /// ships it: the streaming-assets file where there is one, else none, so the next start makes
    /// it anew.
    /// </summary>
    public string GetFilePath(string fileName, bool replace)
    {
        string path = CommonUIFunction.GetFilePath(fileName);
        if (replace)
        {
            string shipped = Path.Combine(Application.streamingAssetsPath, fileName);
            if (File.Exists(shipped))
            {
                File.Copy(shipped, path, true);
            }
            else
            {
                File.Delete(path);
            }
        }
        return path;
    }
}
