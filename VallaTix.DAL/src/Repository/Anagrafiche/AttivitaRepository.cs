/*
 * Reads and edits activities and the link rows that tie an activity to competences, courses,
 * topics, risks, equipment, vehicles, workplaces, procedures and chemical products. Every read
 * filters on ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente, a value shared by all
 * repositories here, so the results depend on which document id is current when the query runs.
 * The add and remove methods only change a set on the passed context and never save, so the caller
 * decides when changes are written. Each link type has its own Aggiungi/Rimuovi pair and a getter
 * that returns the links of one activity id.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class AttivitaRepository {
        /// <summary>
        /// Returns the activities of the current document, sorted by descrizione. With soloAttivi
        /// set, only rows whose attivo equals true are kept. No match gives an empty list, not
        /// null.
        /// </summary>
        public static IList<attivita> Get(TELLEZAModel db, bool soloAttivi = false) {
            var list = db.Attivita.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente);
            // The second Where only narrows the query built above. Both conditions are combined
            // before anything runs, because ToList below is the first step that executes the
            // query.
            if (soloAttivi) list = list.Where(x => x.attivo == true);
            // ToList runs the query once, so reading the returned list later neither re-queries
            // nor reflects a later change of the current document id.
            return list.OrderBy(x => x.descrizione).ToList();
        }

        /// <summary>
        /// Add does not set FK_DocumentoValutazioneRischio. The item shows up in later Get calls
        /// only if the caller gave it the current document id, and nothing is stored until the
        /// caller saves the context.
        /// </summary>
        public static void Add(TELLEZAModel db, attivita item) {
            db.Attivita.Add(item);
        }

        /// <summary>
        /// Only the Attivita set is touched here. The activity's link rows are handled through the
        /// Rimuovi methods below.
        /// </summary>
        public static void Delete(TELLEZAModel db, attivita item) {
            db.Attivita.Remove(item);
        }

        /// <summary>
        /// Each Aggiungi/Rimuovi pair below works on one link set. As with Add, the caller must set
        /// the activity and document ids on the item.
        /// </summary>
        public static void AggiungiCompetenza(TELLEZAModel db, attivita_elenco_competenze item) {
            db.CompetenzeAttivita.Add(item);
        }

        public static void RimuoviCompetenza(TELLEZAModel db, attivita_elenco_competenze item) {
            db.CompetenzeAttivita.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, attivita_elenco_corsi item) {
            db.CorsiAttivita.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, attivita_elenco_corsi item) {
            db.CorsiAttivita.Remove(item);
        }

        public static void AggiungiArgomento(TELLEZAModel db, attivita_elenco_argomenti item) {
            db.ArgomentiAttivita.Add(item);
        }

        public static void RimuoviArgomento(TELLEZAModel db, attivita_elenco_argomenti item) {
            db.ArgomentiAttivita.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, attivita_elenco_rischi item) {
            db.RischiAttivita.Add(item);
        }

        public static void RimuoviRischio(TELLEZAModel db, attivita_elenco_rischi item) {
            db.RischiAttivita.Remove(item);
        }

        public static void AggiungiAttrezzatura(TELLEZAModel db, attivita_elenco_attrezzature item) {
            db.AttrezzatureAttivita.Add(item);
        }

        public static void RimuoviAttrezzatura(TELLEZAModel db, attivita_elenco_attrezzature item) {
            db.AttrezzatureAttivita.Remove(item);
        }

        public static void AggiungiMezzo(TELLEZAModel db, attivita_elenco_mezzi item) {
            db.MezziAttivita.Add(item);
        }

        public static void RimuoviMezzo(TELLEZAModel db, attivita_elenco_mezzi item) {
            db.MezziAttivita.Remove(item);
        }

        public static void AggiungiLuogoLavoro(TELLEZAModel db, attivita_elenco_luoghi item) {
            db.LuoghiAttivita.Add(item);
        }

        public static void RimuoviLuogoLavoro(TELLEZAModel db, attivita_elenco_luoghi item) {
            db.LuoghiAttivita.Remove(item);
        }

        public static void AggiungiProcedura(TELLEZAModel db, attivita_elenco_procedure item) {
            db.ProceduraAttivita.Add(item);
        }

        public static void RimuoviProcedura(TELLEZAModel db, attivita_elenco_procedure item) {
            db.ProceduraAttivita.Remove(item);
        }

        public static void AggiungiProdottoChimico(TELLEZAModel db, attivita_elenco_prodotti_chimici item) {
            db.AttivitaElencoProdottiChimici.Add(item);
        }

        public static void RimuoviProdottoChimico(TELLEZAModel db, attivita_elenco_prodotti_chimici item) {
            db.AttivitaElencoProdottiChimici.Remove(item);
        }

        /// <summary>
        /// Returns the equipment links of one activity within the current document, sorted by the
        /// descrizione of the linked equipment reached through DettaglioAttrezzatura. The other
        /// link getters follow the same pattern, each with its own sort field.
        /// </summary>
        public static IList<attivita_elenco_attrezzature> GetAttrezzature(TELLEZAModel db, int idAttivita) {
            return db.AttrezzatureAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioAttrezzatura.descrizione).ToList();
        }

        public static IList<attivita_elenco_competenze> GetCompetenze(TELLEZAModel db, int idAttivita) {
            return db.CompetenzeAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioCompetenza.nome).ToList();
        }

        public static IList<attivita_elenco_corsi> GetCorsi(TELLEZAModel db, int idAttivita) {
            return db.CorsiAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioCorso.nome).ToList();
        }

        public static IList<attivita_elenco_luoghi> GetLuoghiLavoro(TELLEZAModel db, int idAttivita) {
            return db.LuoghiAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioLuogo.descrizione).ToList();
        }

        public static IList<attivita_elenco_mezzi> GetMezzi(TELLEZAModel db, int idAttivita) {
            return db.MezziAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioMezzo.descrizione).ToList();
        }

        public static IList<attivita_elenco_procedure> GetProcedure(TELLEZAModel db, int idAttivita) {
            return db.ProceduraAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioProcedura.nome).ToList();
        }

        public static IList<attivita_elenco_prodotti_chimici> GetProdottiChimici(TELLEZAModel db, int idAttivita) {
            // Unlike most getters here, this one matches the activity on FK_Attivita rather than
            // attivita, and it sorts through the ProdottoChimico navigation.
            return db.AttivitaElencoProdottiChimici.Where(x => x.FK_Attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.ProdottoChimico.descrizione).ToList();
        }

        public static IList<attivita_elenco_rischi> GetRischi(TELLEZAModel db, int idAttivita) {
            return db.RischiAttivita.Where(x => x.attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.DettaglioRischio.nome).ToList();
        }

        public static IList<attivita_elenco_argomenti> GetArgomenti(TELLEZAModel db, int idAttivita) {
            // Matches the activity on FK_attivita and sorts by nome of the linked Argomento.
            return db.ArgomentiAttivita.Where(x => x.FK_attivita == idAttivita && x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.Argomento.nome).ToList();
        }
    }
}
