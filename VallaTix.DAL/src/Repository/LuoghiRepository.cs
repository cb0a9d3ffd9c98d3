/*
 * Lists every luoghi_visite_mediche_esami row from db.Luoghi, unfiltered and sorted by
 * descrizione, and stages additions and physical removals for the caller to save.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class LuoghiRepository
    {
        public static IList<luoghi_visite_mediche_esami> Get(TELLEZAModel db)
        {
            return db.Luoghi.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, luoghi_visite_mediche_esami c)
        {
            db.Luoghi.Add(c);
        }

        public static void Delete(TELLEZAModel db, luoghi_visite_mediche_esami c)
        {
            db.Luoghi.Remove(c);
        }
    }
}
