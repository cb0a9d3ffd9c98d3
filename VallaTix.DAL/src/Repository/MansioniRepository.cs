/*
 * Reads and stages changes for mansioni rows and their linked elenco rows (activities,
 * competences, incarichi, risks, courses and argomenti), always through a db context supplied by
 * the caller. Every read filters on ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente,
 * so that shared value must be set before any Get call, and it decides which document's rows come
 * back. The add and remove methods only stage work on db; nothing is written until the caller
 * saves the context. Each read runs at once through ToList, so callers get a snapshot list rather
 * than a live query.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class MansioniRepository
    {
        public static IList<mansioni> Get(TELLEZAModel db)
        {
            // The current document id is read when the query runs, so switching documents changes
            // what the next call returns; rows are sorted by descrizione.
            return db.Mansioni.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente).OrderBy(x => x.descrizione).ToList();
        }

        /// <summary>
        /// Stages item for insertion only. FK_DocumentoValutazioneRischio is not set here, so
        /// unless the caller sets it to the current document id, the new row will not show up in
        /// Get.
        /// </summary>
        public static void Add(TELLEZAModel db, mansioni item)
        {
            db.Mansioni.Add(item);
        }

        public static void Delete(TELLEZAModel db, mansioni item)
        {
            db.Mansioni.Remove(item);
        }

        /// <summary>
        /// Each Aggiungi/Rimuovi pair below works like Add and Delete: it stages the change on db
        /// and leaves saving to the caller.
        /// </summary>
        public static void AggiungiCompetenza(TELLEZAModel db, mansioni_elenco_competenze item)
        {
            db.MansioniCompetenze.Add(item);
        }

        public static void RimuoviCompetenza(TELLEZAModel db, mansioni_elenco_competenze item)
        {
            db.MansioniCompetenze.Remove(item);
        }

        public static void AggiungiAttivita(TELLEZAModel db, mansioni_elenco_attivita item)
        {
            db.MansioneAttivita.Add(item);
        }

        public static void RimuoviAttivita(TELLEZAModel db, mansioni_elenco_attivita item)
        {
            db.MansioneAttivita.Remove(item);
        }

        public static void AggiungiIncarico(TELLEZAModel db, mansioni_elenco_incarichi item)
        {
            db.MansioniIncarichi.Add(item);
        }

        public static void RimuoviIncarico(TELLEZAModel db, mansioni_elenco_incarichi item)
        {
            db.MansioniIncarichi.Remove(item);
        }

        public static void AggiungiRischio(TELLEZAModel db, mansioni_elenco_rischi item)
        {
            db.MansioniRischi.Add(item);
        }

        public static void RimuoviRischio(TELLEZAModel db, mansioni_elenco_rischi item)
        {
            db.MansioniRischi.Remove(item);
        }

        public static void AggiungiCorso(TELLEZAModel db, mansioni_elenco_corsi item)
        {
            db.MansioniElencoCorsi.Add(item);
        }

        public static void RimuoviCorso(TELLEZAModel db, mansioni_elenco_corsi item)
        {
            db.MansioniElencoCorsi.Remove(item);
        }

        public static void AggiungiArgomento(TELLEZAModel db, mansioni_elenco_argomenti item)
        {
            db.MansioniElencoArgomenti.Add(item);
        }

        public static void RimuoviArgomento(TELLEZAModel db, mansioni_elenco_argomenti item)
        {
            db.MansioniElencoArgomenti.Remove(item);
        }


        /// <summary>
        /// Matches on both the current document and the mansione column. The ordering goes through
        /// the DettaglioAttivita navigation, so rows are sorted by the linked activity's
        /// descrizione.
        /// </summary>
        public static IList<mansioni_elenco_attivita> GetAttivita(TELLEZAModel db, int idMansione)
        {
            return db.MansioneAttivita.Where(x=> x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.mansione == idMansione).OrderBy(x => x.DettaglioAttivita.descrizione).ToList();
        }


        public static IList<mansioni_elenco_competenze> GetCompetenze(TELLEZAModel db, int idMansione)
        {
            return db.MansioniCompetenze.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.mansione == idMansione).OrderBy(x => x.DettaglioCompetenza.nome).ToList();
        }

        /// <summary>
        /// Unlike activities, competences, incarichi and risks, courses are matched on FK_mansione
        /// rather than mansione.
        /// </summary>
        public static IList<mansioni_elenco_corsi> GetCorsi(TELLEZAModel db, int idMansione)
        {
            return db.MansioniElencoCorsi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.FK_mansione == idMansione).OrderBy(x => x.DettaglioCorso.nome).ToList();
        }

        public static IList<mansioni_elenco_incarichi> GetIncarichi(TELLEZAModel db, int idMansione)
        {
            return db.MansioniIncarichi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.mansione == idMansione).OrderBy(x => x.DettaglioIncarico.nome).ToList();
        }

        public static IList<mansioni_elenco_rischi> GetRischi(TELLEZAModel db, int idMansione)
        {
            return db.MansioniRischi.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.mansione == idMansione).OrderBy(x => x.DettaglioRischio.nome).ToList();
        }

        /// <summary>
        /// Declared as IEnumerable, but ToList still runs the query immediately. Like GetCorsi, it
        /// matches on FK_mansione, and it sorts by DettaglioMansione.descrizione.
        /// </summary>
        public static IEnumerable<mansioni_elenco_argomenti> GetArgomenti(TELLEZAModel db, int idMansione)
        {
            return db.MansioniElencoArgomenti.Where(x => x.FK_DocumentoValutazioneRischio == ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente && x.FK_mansione == idMansione).OrderBy(x => x.DettaglioMansione.descrizione).ToList(); 
        }
    }
}
