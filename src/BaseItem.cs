/*
 * Base entity giving each SQLite row an auto-incrementing integer primary key.
 */
using SQLite;

namespace Ec_Link
{
    public class BaseItem
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
    }
}
