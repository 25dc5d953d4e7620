/*
 * Each call opens a new connection to App.DbName in the LocalApplicationData folder, so callers
 * share the file but never a connection object.
 */
using IvmeOlcer.Helpers;
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.SQLiteBaglanti))]
namespace IvmeOlcer.Droid.Helpers
{
    /// <summary>
    /// Opens the database file that BootStepCounter writes to.
    /// </summary>
    public class SQLiteBaglanti : ISQLiteConnection
    {
        public SQLite.SQLiteConnection GetConnection()
        {
            var dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), App.DbName);
            return new SQLite.SQLiteConnection(dbPath);
        }
    }
}
