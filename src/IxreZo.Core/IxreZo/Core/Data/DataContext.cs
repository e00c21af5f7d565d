/*
 * Wraps one SQLite database file, gui.db in the config folder, behind generic table, CRUD and raw
 * query methods limited to BaseEntity types. The constructor opens a synchronous and an
 * asynchronous connection to the same file, and each method pair uses the matching connection, so
 * sync and async calls never share a connection object. Insert and Update stamp CreatedAt and
 * UpdatedAt with local time before writing; Delete and the query methods pass straight through to
 * the connection.
 */
using System.IO;
using System.Threading.Tasks;
using SQLite;
using IxreZo.Core.Constants;
using IxreZo.Core.Models.Entities;

namespace IxreZo.Core.Data
{
    public class DataContext
    {
        private readonly SQLiteConnection _connection;
        private readonly SQLiteAsyncConnection _asyncConnection;

        public DataContext()
        {
            var databasePath = Path.Combine(CoreConstants.Folder.GetConfigPath(), "gui.db");
            // The false second argument stores DateTime values as text rather than ticks, which
            // decides how CreatedAt and UpdatedAt are written to the file. The async connection
            // uses the same setting, so both connections read and write the same format.
            _connection = new SQLiteConnection(databasePath, false);
            _asyncConnection = new SQLiteAsyncConnection(databasePath, false);
        }

        // region Database actions
        public CreateTableResult CreateTable<TEntity>() where TEntity : BaseEntity, new()
        {
            return _connection.CreateTable<TEntity>();
        }

        public async Task<CreateTableResult> CreateTableAsync<TEntity>() where TEntity : BaseEntity, new()
        {
            return await _asyncConnection.CreateTableAsync<TEntity>();
        }

        public bool DropTable<TEntity>() where TEntity : BaseEntity, new()
        {
            // Turns the count from the underlying drop into a bool that is true only when that
            // count is positive.
            return _connection.DropTable<TEntity>() > 0;
        }

        // region Base CRUD
        // select
        public TEntity Get<TEntity>(int id) where TEntity : BaseEntity, new()
        {
            return _connection.Get<TEntity>(id);
        }

        public async Task<TEntity> GetAsync<TEntity>(int id) where TEntity : BaseEntity, new()
        {
            return await _asyncConnection.GetAsync<TEntity>(id);
        }
        // endregion

        // insert
        public int Insert<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            // Only CreatedAt is set here, using local time rather than UTC; UpdatedAt is left as
            // the caller set it.
            entity.CreatedAt = DateTime.Now;
            return _connection.Insert(entity);
        }

        public async Task<int> InsertAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            entity.CreatedAt = DateTime.Now;
            return await _asyncConnection.InsertAsync(entity);
        }
        // endregion

        // update
        public int Update<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            // Stamps UpdatedAt only, and leaves CreatedAt as it is on the entity.
            entity.UpdatedAt = DateTime.Now;
            return _connection.Update(entity);
        }

        public async Task<int> UpdateAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            entity.UpdatedAt = DateTime.Now;
            return await _asyncConnection.UpdateAsync(entity);
        }
        // endregion

        // delete
        public int Delete<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            // Deletes by the entity's primary key and returns the affected row count; no
            // timestamps are touched.
            return _connection.Delete(entity);
        }

        public async Task<int> DeleteAsync<TEntity>(TEntity entity) where TEntity : BaseEntity, new()
        {
            return await _asyncConnection.DeleteAsync(entity);
        }
        // endregion
        // endregion

        // region Custom query
        public List<TEntity> Query<TEntity>(string sql) where TEntity : BaseEntity, new()
        {
            // Runs the SQL text exactly as given, with no parameters, and maps each result row
            // onto a new TEntity by column name.
            return _connection.Query<TEntity>(sql);
        }

        public async Task<List<TEntity>> QueryAsync<TEntity>(string sql) where TEntity : BaseEntity, new()
        {
            return await _asyncConnection.QueryAsync<TEntity>(sql);
        }
        // endregion
    }
}
