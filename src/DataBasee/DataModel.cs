/*
 * Declares the row types that sqlite-net maps to the two SQLite tables, along with an empty
 * DataModel class.
 */
using SQLite;

namespace SocialDedectiveApp.DataBasee
{
    class DataModel
    {
        public DataModel()
        {
        }
    }

    public class AKTIF_MEDYALAR
    {
        /// <summary>
        /// Left at zero before insert. SQLite fills it in, and Update uses it to find the row.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int localid { get; set; }
        public int mediaIndex { get; set; }
        public int NotiCount { get; set; }
    }

    public class ABONELIK_DURUM
    {
        [PrimaryKey, AutoIncrement]
        public int localid { get; set; }
    }
}
