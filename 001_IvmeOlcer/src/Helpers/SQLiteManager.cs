/*
 * Wraps one sqlite-net connection per instance for generic inserts, updates, deletes and queries
 * on the table of T. The constructor fetches the connection through DependencyService and creates
 * both the KullaniciBilgi and AdimBilgi tables whatever T is. The other methods pass straight
 * through to that connection. Dispose closes it, after which the instance and any unenumerated
 * query from it can no longer be used.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace IvmeOlcer.Helpers
{
    public class SQLiteManager<T> : IDisposable where T : class, new()
    {
        private SQLiteConnection _sqliteConnection;

        public SQLiteManager()
        {
            _sqliteConnection = DependencyService.Get<ISQLiteConnection>().GetConnection();
            _sqliteConnection.CreateTable<Models.LocalModels.KullaniciBilgi>();
            _sqliteConnection.CreateTable<Models.LocalModels.AdimBilgi>();
        }

        public int Insert(T model)
        {
            return _sqliteConnection.Insert(model);
        }

        public int Update(T model)
        {
            return _sqliteConnection.Update(model);
        }

        /// <summary>
        /// Deletes by primary key and returns the number of rows removed, 0 when no row has that
        /// Id.
        /// </summary>
        public int Delete(int Id)
        {
            return _sqliteConnection.Delete<T>(Id);
        }

        public List<T> GetAll()
        {
            return _sqliteConnection.Table<T>().ToList();
        }

        public IEnumerable<T> GetAllSart(Expression<Func<T, bool>> sart)
        {
            // Returns a deferred query that runs only when enumerated, so it must be consumed
            // before Dispose.
            return _sqliteConnection.Table<T>().Where(sart);
        }

        public T GetSart(Expression<Func<T, bool>> sart)
        {
            // Yields null when no row matches the condition.
            return _sqliteConnection.Table<T>().Where(sart).FirstOrDefault();
        }

        public void Dispose()
        {
            _sqliteConnection.Dispose();
        }
    }
}
