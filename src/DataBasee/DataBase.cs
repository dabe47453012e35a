/*
 * Keeps a local SQLite file in the app's personal folder and offers static insert, read-all,
 * delete-all and update helpers for the AKTIF_MEDYALAR and ABONELIK_DURUM tables. Each helper
 * opens its own connection to the same file, runs one operation and closes it, so no connection is
 * shared between calls. CreateDataBase has to run before the other helpers, because it is what
 * creates the tables. Failures never reach the caller: writes report false and reads report an
 * empty list.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;

namespace SocialDedectiveApp.DataBasee
{
    /// <summary>
    /// Database class
    /// </summary>
    class DataBase
    {
        /// <summary>
        /// The instance holds no state, so creating one is only a way to run CreateDataBase.
        /// </summary>
        public DataBase()
        {
            CreateDataBase();
        }

        /// <summary>
        /// implementatinon to create document folder for database.
        /// </summary>
        /// <returns>A document path</returns>
        public static string documentsFolder()
        {
            string documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // CreateDirectory does nothing when the folder already exists, so every helper can
            // call this on each use.
            System.IO.Directory.CreateDirectory(documentsPath);
            return documentsPath;
        }

        /// <summary>
        /// Implementation to create database.
        /// </summary>
        public static void CreateDataBase()
        {
            // Every helper builds this same path; renaming the file means changing every copy, or
            // the helpers will open different databases.
            using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
            // sqlite-net names each table after its class and takes the columns from its public
            // properties; an existing table keeps its rows.
            conn.CreateTable<AKTIF_MEDYALAR>();
            conn.CreateTable<ABONELIK_DURUM>();
            conn.Close();
        }


        #region[AKTIF_MEDYALAR işlemler]

        /// <summary>
        /// Returns false instead of throwing, for example when the tables were never created, so
        /// the caller learns only that the insert failed.
        /// </summary>
        public static bool AKTIF_MEDYALAR_EKLE(AKTIF_MEDYALAR GelenDoluTablo)
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                // SQLite assigns localid because it is AutoIncrement; sqlite-net writes the new id
                // back into the object, which a later Update needs.
                conn.Insert(GelenDoluTablo);
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// A magic function to get the information.
        /// </summary>
        /// <returns>Returns all rows and columns from database table.</returns>
        public static List<AKTIF_MEDYALAR> AKTIF_MEDYALAR_GETIR()
        {
            // Tries the query up to three times. An empty table, or a read that keeps failing,
            // gives an empty list.
            for (int deneme = 0; deneme < 3; deneme++)
            {
                // A failed attempt is retried at once, with no delay between tries.
                try
                {
                    using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                    List<AKTIF_MEDYALAR> items = conn.Query<AKTIF_MEDYALAR>("Select * From AKTIF_MEDYALAR");
                    conn.Close();
                    return items;
                }
                catch (Exception)
                {
                    continue;
                }
            }
            // Reached only after all three attempts have thrown.
            return new List<AKTIF_MEDYALAR>();
        }

        public static bool AKTIF_MEDYALAR_TEMIZLE()
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                // The DELETE runs through Query, so the result is an empty list that is discarded.
                // AUTOINCREMENT ids are not reused, so after rows 1 to 3 are deleted the next
                // insert gets id 4.
                conn.Query<AKTIF_MEDYALAR>("Delete From AKTIF_MEDYALAR");
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Update finds the row by its localid primary key. When no row has that id, nothing
        /// changes and the method still returns true.
        /// </summary>
        public static bool AKTIF_MEDYALAR_Guncelle(AKTIF_MEDYALAR Tablo)
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                conn.Update(Tablo);
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion

        #region[ABONELIK_DURUM işlemler]

        /// <summary>
        /// Same pattern as AKTIF_MEDYALAR_EKLE, for the ABONELIK_DURUM table.
        /// </summary>
        public static bool ABONELIK_DURUM_EKLE(ABONELIK_DURUM GelenDoluTablo)
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                conn.Insert(GelenDoluTablo);
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A magic function to get the information.
        /// </summary>
        /// <returns>Returns all rows and columns from database table.</returns>
        public static List<ABONELIK_DURUM> ABONELIK_DURUM_GETIR()
        {
            // Tries up to three times, like AKTIF_MEDYALAR_GETIR.
            for (int deneme = 0; deneme < 3; deneme++)
            {
                try
                {
                    using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                    List<ABONELIK_DURUM> items = conn.Query<ABONELIK_DURUM>("Select * From ABONELIK_DURUM");
                    conn.Close();
                    return items;
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return new List<ABONELIK_DURUM>();
        }

        /// <summary>
        /// Removes every ABONELIK_DURUM row and returns false only when the statement throws.
        /// </summary>
        public static bool ABONELIK_DURUM_TEMIZLE()
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                conn.Query<AKTIF_MEDYALAR>("Delete From ABONELIK_DURUM");
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Matches on localid like AKTIF_MEDYALAR_Guncelle. This table has no columns besides the
        /// key, so a matching update leaves the row as it was.
        /// </summary>
        public static bool ABONELIK_DURUM_Guncelle(ABONELIK_DURUM Tablo)
        {
            try
            {
                using var conn = new SQLiteConnection(Path.Combine(documentsFolder(), "SocialDedective.db"));
                conn.Update(Tablo);
                conn.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        #endregion
    }
}
