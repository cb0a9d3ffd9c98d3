/*
 * Reads and edits damage levels. Unlike the document-scoped repositories, Get reads the whole
 * table and sorts by valore, and Add and Delete only change the set without saving.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class DannoRischioRepository {
        public static IList<danno_rischio> Get(TELLEZAModel db, bool soloAttivi = false) {
            // The cast types the variable as IQueryable so the Where result can be assigned back
            // to it.
            var list = db.DannoRischio as IQueryable<danno_rischio>;
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.valore).ToList();
        }

        public static void Add(TELLEZAModel db, danno_rischio item) {
            db.DannoRischio.Add(item);
        }

        public static void Delete(TELLEZAModel db, danno_rischio item) {
            db.DannoRischio.Remove(item);
        }
    }
}
