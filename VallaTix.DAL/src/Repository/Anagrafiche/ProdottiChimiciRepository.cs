/*
 * Static helpers, working on a TELLEZAModel supplied by the caller, for chemical products and
 * their risk and course link rows. Get runs one query filtered on the current document and returns
 * a materialized list sorted by descrizione. The add and remove helpers only register changes on
 * the context, and those changes stay pending until the caller saves it.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    /// <summary>
    /// Chemical products of the current document. The table has no active flag, so soloAttivi
    /// leaves the list as it is.
    /// </summary>
    public static class ProdottiChimiciRepository {
        public static IList<prodotti_chimici> Get(TELLEZAModel db, bool soloAttivi = false) {
            // The filter reads the shared current-document id on every call, so the same call
            // returns different products after a document switch.
            var list = db.ProdottiChimici.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
            return list.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, prodotti_chimici item) {
            db.ProdottiChimici.Add(item);
        }

        public static void Delete(TELLEZAModel db, prodotti_chimici item) {
            db.ProdottiChimici.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, prodotti_chimici_elenco_rischi item) {
            db.ProdottiChimiciElencoRischi.Add(item);
        }

        public static void RimuoviRischio(TELLEZAModel db, prodotti_chimici_elenco_rischi item) {
            db.ProdottiChimiciElencoRischi.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, prodotti_chimici_elenco_corsi item) {
            db.ProdottiChimiciElencoCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, prodotti_chimici_elenco_corsi item) {
            db.ProdottiChimiciElencoCorsi.Remove(item);
        }
    }
}
