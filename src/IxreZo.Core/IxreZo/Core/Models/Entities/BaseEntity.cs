/*
 * Base for SQLite-mapped entities: an auto-incrementing integer primary key plus creation and
 * update timestamp properties.
 */
using SQLite;

namespace IxreZo.Core.Models.Entities
{
    public abstract class BaseEntity
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
