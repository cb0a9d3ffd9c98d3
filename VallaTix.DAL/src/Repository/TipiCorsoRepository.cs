/*
 * Returns tipi_corso sorted by descrizione as a list, and stages additions and removals on the
 * supplied context. The caller must save db for those changes to take effect.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class TipiCorsoRepository
    {
        public static IList<tipi_corso> Get(TELLEZAModel db)
        {
            return db.TipiCorso.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, tipi_corso item)
        {
            db.TipiCorso.Add(item);
        }

        public static void Delete(TELLEZAModel db, tipi_corso item)
        {
            db.TipiCorso.Remove(item);
        }

    }
}
