/*
 * GetConnection supplies the sqlite-net connection that SQLiteManager wraps and later disposes.
 */
namespace IvmeOlcer.Helpers
{
    public interface ISQLiteConnection
    {
        SQLite.SQLiteConnection GetConnection();
    }
}
