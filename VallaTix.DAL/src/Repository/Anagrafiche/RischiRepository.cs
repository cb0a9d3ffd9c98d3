/*
 * Static helpers, working on a TELLEZAModel supplied by the caller, for risks and their course,
 * DPI and health-surveillance link rows. Get and each link reader build one query that matches the
 * current document id, narrow it where asked, sort it and materialize it with ToList. Adding to or
 * removing from a returned list therefore adds or removes no rows. Each Aggiungi/Rimuovi pair
 * touches exactly one link table.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    /// <summary>
    /// Risk register limited to the current document, with its course, DPI and health-surveillance
    /// links. None of the methods save: the caller saves db.
    /// </summary>
    public static class RischiRepository {
        public static IList<rischi> Get(TELLEZAModel db, bool soloAttivi = false) {
            var list = db.Rischi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
            // The narrowing is applied before OrderBy and ToList, so the whole chain still runs as
            // one query. When soloAttivi is false, inactive risks are included.
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            return list.OrderBy(x => x.nome).ToList();
        }

        public static void Add(TELLEZAModel db, rischi item) {
            // Add only registers the risk. Its id stays 0 until the context is saved and the
            // database assigns one.
            db.Rischi.Add(item);
        }

        public static void Delete(TELLEZAModel db, rischi item) {
            db.Rischi.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, rischi_elenco_corsi item) {
            db.RischiElencoCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, rischi_elenco_corsi item) {
            db.RischiElencoCorsi.Remove(item);
        }

        public static void AggiungiDPI(TELLEZAModel db, rischi_elenco_dpi item) {
            db.RischiElencoDPI.Add(item);
        }

        public static void RimuoviDPI(TELLEZAModel db, rischi_elenco_dpi item) {
            db.RischiElencoDPI.Remove(item);
        }

        public static void AggiungiSorveglianzaSanitaria(TELLEZAModel db, rischi_elenco_sorveglianza_sanitaria item) {
            db.RischiElencoSorveglianzaSanitaria.Add(item);
        }

        public static void RimuoviSorveglianzaSanitaria(TELLEZAModel db, rischi_elenco_sorveglianza_sanitaria item) {
            db.RischiElencoSorveglianzaSanitaria.Remove(item);
        }

        /// <summary>
        /// Link lists are filtered on the risk id and on the link row's own document key.
        /// </summary>
        public static IList<rischi_elenco_corsi> GetCorsi(TELLEZAModel db, int idRischio) {
            // Sorting reaches through the navigation property to the course name inside the query,
            // so no courses are loaded just to sort. An empty list comes back when the risk has no
            // courses in this document.
            return db.RischiElencoCorsi.Where(x => x.rischio == idRischio && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioCorso.nome).ToList();
        }

        public static IList<rischi_elenco_dpi> GetDPI(TELLEZAModel db, int idRischio) {
            // Follows the same pattern as GetCorsi, sorted by the DPI description.
            return db.RischiElencoDPI.Where(x => x.rischio == idRischio && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioDPI.descrizione).ToList();
        }

        public static IList<rischi_elenco_sorveglianza_sanitaria> GetSorveglianzaSanitaria(TELLEZAModel db, int idRischio) {
            return db.RischiElencoSorveglianzaSanitaria.Where(x => x.rischio == idRischio && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioSorveglianzaSanitaria.descrizione).ToList();
        }
    }
}
