/*
 * Reads and edits the workplaces of the current document and their risk and course links. Get
 * filters on the shared current document id and sorts by descrizione.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class LuoghiLavoroRepository {
        public static IList<luoghi_lavoro> Get(TELLEZAModel db) {
            return db.LuoghiLavoro.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.descrizione).ToList();
        }

        /// <summary>
        /// The add and remove methods here only change a set on the passed context. The caller sets
        /// the document id and other keys and saves.
        /// </summary>
        public static void Add(TELLEZAModel db, luoghi_lavoro item) {
            db.LuoghiLavoro.Add(item);
        }

        public static void Delete(TELLEZAModel db, luoghi_lavoro item) {
            db.LuoghiLavoro.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, luoghi_lavoro_elenco_rischi pr) {
            db.LuoghiLavoroElencoRischi.Add(pr);
        }

        public static void RimuoviRischio(TELLEZAModel db, luoghi_lavoro_elenco_rischi pr) {
            db.LuoghiLavoroElencoRischi.Remove(pr);
        }

        public static void AggiungiCorso(TELLEZAModel db, luoghi_lavoro_elenco_corsi pr) {
            db.LuoghiLavoroElencoCorsi.Add(pr);
        }

        public static void RimuoviCorso(TELLEZAModel db, luoghi_lavoro_elenco_corsi pr) {
            db.LuoghiLavoroElencoCorsi.Remove(pr);
        }
    }
}
