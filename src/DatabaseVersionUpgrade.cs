using Ec_Link;
using SQLite;
using System.Linq;

namespace Ec_Link
{
    public static class DatabaseVersionUpgrade
    {
        /// <summary>
        /// Upgrade from database version 0.1 to version 2. Opens the connection to the 
        /// previous database. 
        /// </summary>
        /// <returns></returns>
        public static bool Version_0_1_To_2()
        {
            UDatabaseHandler.OpenPrevConnection();

            return false;
        }
        public static bool Version_example()
        {
            return true;

        }

    }

}
