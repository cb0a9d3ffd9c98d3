/*
 * Lists qualifiche ordered by descrizione and stages additions and removals on the caller's
 * context. Unlike the mansioni reads, no document filter applies, and saving is left to the
 * caller.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class QualificheRepository
    {
        public static IList<qualifiche> Get(TELLEZAModel db)
        {
            return db.Qualifiche.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, qualifiche item)
        {
            db.Qualifiche.Add(item);
        }

        public static void Delete(TELLEZAModel db, qualifiche item)
        {
            db.Qualifiche.Remove(item);
        }
    }
}
