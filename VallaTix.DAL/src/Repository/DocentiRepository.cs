/*
 * Lists teachers sorted by surname and then first name, and stages additions and hard removals on
 * a caller-supplied context until it is saved.
 */
using System.Collections.Generic;
using VallaTix.DAL.Model;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class DocentiRepository
    {
        public static IList<docenti> Get(TELLEZAModel db)
        {
            return db.Docenti.OrderBy(x => x.cognome).ThenBy(x => x.nome).ToList();
        }

        public static void Add(TELLEZAModel db, docenti item) { db.Docenti.Add(item); }
        public static void Delete(TELLEZAModel db, docenti item) { db.Docenti.Remove(item); }
    }
}
