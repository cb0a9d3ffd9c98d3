/*
 * Reads competence records from a caller-supplied TELLEZAModel; Add and Delete only stage changes
 * on that context, so nothing reaches the database until the caller saves it.
 */
using System.Collections.Generic;
using VallaTix.DAL.Model;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class CompetenzeRepository
    {
        public static IList<competenze> Get(TELLEZAModel db, bool soloAttive = true)
        {
            // The set is typed as IQueryable so the optional Where can be assigned back, and the
            // filter becomes part of the single query that ToList runs; passing false returns
            // inactive rows too.
            var result = db.Competenze as IQueryable<competenze>;
            if (soloAttive)
                result = result.Where(x => x.attivo == true);
            return result.ToList();
        }

        public static void Add(TELLEZAModel db, competenze c) { db.Competenze.Add(c); }
        public static void Delete(TELLEZAModel db, competenze c) { db.Competenze.Remove(c); }
    }
}
