/*
 * Reads titoli_studio sorted by descrizione, either all of them or split on the attivo flag. It
 * also stages additions and removals on the caller's context without saving them.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class TitoliStudioRepository
    {
        public static IList<titoli_studio> GetTitoliStudio(TELLEZAModel db)
        {
            return db.TitoliDiStudio.OrderBy(x => x.descrizione).ToList();
        }

        public static IList<titoli_studio> GetTitoliStudioAttivi(TELLEZAModel db)
        {
            // Both filtered reads apply the attivo test inside the query, so GetTitoliStudio is
            // the only read here that returns rows regardless of the flag.
            return db.TitoliDiStudio.Where(x => x.attivo == true).OrderBy(x => x.descrizione).ToList();
        }

        public static IList<titoli_studio> GetTitoliStudioInattivi(TELLEZAModel db)
        {
            return db.TitoliDiStudio.Where(x => x.attivo == false).OrderBy(x => x.descrizione).ToList();
        }

        public static void AddTitoloStudio(TELLEZAModel db, titoli_studio ts)
        {
            db.TitoliDiStudio.Add(ts);
        }

        public static void DeleteTitoloStudio(TELLEZAModel db, titoli_studio ts)
        {
            db.TitoliDiStudio.Remove(ts);
        }


    }

}
