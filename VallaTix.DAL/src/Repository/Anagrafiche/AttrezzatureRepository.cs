/*
 * Reads and edits the equipment records of the current document, along with the link rows that tie
 * equipment to risks and courses. Get filters on the shared
 * ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente and sorts by descrizione. The other
 * methods only add to or remove from a set on the passed context, so saving and setting the
 * foreign keys are left to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class AttrezzatureRepository {
        public static IList<attrezzature> Get(TELLEZAModel db) {
            var list = db.Attrezzature.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
            return list.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, attrezzature item) {
            db.Attrezzature.Add(item);
        }

        public static void Delete(TELLEZAModel db, attrezzature item) {
            db.Attrezzature.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, attrezzature_elenco_rischi pr) {
            db.AttrezzatureElencoRischi.Add(pr);
        }

        public static void RimuoviRischio(TELLEZAModel db, attrezzature_elenco_rischi pr) {
            db.AttrezzatureElencoRischi.Remove(pr);
        }

        public static void AggiungiCorso(TELLEZAModel db, attrezzature_elenco_corsi item) {
            db.AttrezzatureElencoCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, attrezzature_elenco_corsi item) {
            db.AttrezzatureElencoCorsi.Remove(item);
        }
    }
}
