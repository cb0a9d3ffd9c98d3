/*
 * Reads and edits personal protective equipment records and their course links. Get covers the
 * whole table rather than only the current document, and it sorts by descrizione. With soloAttivi
 * set, it keeps only rows whose attivo equals true. Add, Delete and the course methods change sets
 * without saving.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class DpiRepository {
        public static IList<dpi> Get(TELLEZAModel db, bool soloAttivi = false) {
            var list = db.Dpi as IQueryable<dpi>;
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, dpi item) {
            db.Dpi.Add(item);
        }

        public static void Delete(TELLEZAModel db, dpi item) {
            db.Dpi.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, dpi_elenco_corsi item) {
            db.DPIElencoCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, dpi_elenco_corsi item) {
            db.DPIElencoCorsi.Remove(item);
        }
    }
}
