/*
 * Returns siti sorted by descrizione as a materialized list, and stages additions and removals of
 * siti on the caller's context without saving them.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;
namespace VallaTix.DAL.Repository
{
    public static class SitiRepository
    {
        public static IList<siti> GetSiti(TELLEZAModel db)
        {
            return db.Siti.OrderBy(x => x.descrizione).ToList();
        }

        public static void AddSito(TELLEZAModel db, siti s)
        {
            db.Siti.Add(s);
        }

        public static void DeleteSito(TELLEZAModel db, siti s)
        {
            db.Siti.Remove(s);
        }

    }
}
