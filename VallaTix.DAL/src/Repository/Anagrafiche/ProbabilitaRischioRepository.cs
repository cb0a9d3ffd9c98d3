/*
 * Reads and edits probability levels across all documents. Get sorts by valore and can keep only
 * active rows.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class ProbabilitaRischioRepository {
        public static IList<probabilita_rischio> Get(TELLEZAModel db, bool soloAttivi = false) {
            // The cast lets the optional Where be assigned back to the same variable.
            var list = db.ProbabilitaRischio as IQueryable<probabilita_rischio>;
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.valore).ToList();
        }

        public static void Add(TELLEZAModel db, probabilita_rischio item) {
            db.ProbabilitaRischio.Add(item);
        }

        public static void Delete(TELLEZAModel db, probabilita_rischio item) {
            db.ProbabilitaRischio.Remove(item);
        }
    }
}
