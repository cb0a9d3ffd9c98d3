/*
 * Reads and edits the vehicles of the current document and their risk and course links. Every
 * method works on a set of the passed context and none of them saves.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class MezziRepository {
        public static IList<mezzi> Get(TELLEZAModel db) {
            // Only vehicles whose FK_DocumentoValutazioneRischio equals the shared current id are
            // returned, and there is no active-only filter.
            var list = db.Mezzi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
            return list.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, mezzi item) {
            db.Mezzi.Add(item);
        }

        public static void Delete(TELLEZAModel db, mezzi item) {
            db.Mezzi.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, mezzi_elenco_rischi pr) {
            db.MezziElencoRischi.Add(pr);
        }

        public static void RimuoviRischio(TELLEZAModel db, mezzi_elenco_rischi pr) {
            db.MezziElencoRischi.Remove(pr);
        }

        public static void AggiungiCorso(TELLEZAModel db, mezzi_elenco_corsi pr) {
            db.MezziElencoCorsi.Add(pr);
        }

        public static void RimuoviCorso(TELLEZAModel db, mezzi_elenco_corsi pr) {
            db.MezziElencoCorsi.Remove(pr);
        }
    }
}
