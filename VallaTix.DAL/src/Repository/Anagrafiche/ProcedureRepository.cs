/*
 * Reads and edits procedures across all documents. Get sorts by nome, and with soloAttivi set it
 * keeps only rows whose attivo equals true. Add and Delete only change the set on the passed
 * context and never save.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class ProcedureRepository {
        public static IList<procedura> Get(TELLEZAModel db, bool soloAttivi = false) {
            var list = db.Procedure as IQueryable<procedura>;
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.nome).ToList();
        }

        public static void Add(TELLEZAModel db, procedura item) {
            db.Procedure.Add(item);
        }

        public static void Delete(TELLEZAModel db, procedura item) {
            db.Procedure.Remove(item);
        }
    }
}
