/*
 * Static helpers, working on a TELLEZAModel supplied by the caller, for health-surveillance plans
 * and their exam and visit link rows. Get reads all plans, or only the active ones, sorted by
 * description into a new list. The add and remove helpers register changes on the context without
 * saving them.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    /// <summary>
    /// Health-surveillance plans with their exam and visit lists. Read without a document filter,
    /// like the protective gear: the screen does not reload on a document change.
    /// </summary>
    public static class SorveglianzaSanitariaRepository {
        public static IList<sorveglianza_sanitaria> Get(TELLEZAModel db, bool soloAttivi = false) {
            // Typed as IQueryable so that the Where result below can be assigned back to the same
            // variable. Without the cast, the variable would have the set's own type and the
            // reassignment would not compile.
            var list = db.SorveglianzaSanitaria as IQueryable<sorveglianza_sanitaria>;
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, sorveglianza_sanitaria item) {
            db.SorveglianzaSanitaria.Add(item);
        }

        public static void Delete(TELLEZAModel db, sorveglianza_sanitaria item) {
            db.SorveglianzaSanitaria.Remove(item);
        }

        public static void AggiungiEsame(TELLEZAModel db, sorveglianza_sanitaria_elenco_esami item) {
            db.SorveglianzaSanitariaElencoEsami.Add(item);
        }

        public static void RimuoviEsame(TELLEZAModel db, sorveglianza_sanitaria_elenco_esami item) {
            db.SorveglianzaSanitariaElencoEsami.Remove(item);
        }

        public static void AggiungiVisita(TELLEZAModel db, sorveglianza_sanitaria_elenco_visite item) {
            db.SorveglianzaSanitariaElencoVisite.Add(item);
        }

        public static void RimuoviVisita(TELLEZAModel db, sorveglianza_sanitaria_elenco_visite item) {
            db.SorveglianzaSanitariaElencoVisite.Remove(item);
        }
    }
}
