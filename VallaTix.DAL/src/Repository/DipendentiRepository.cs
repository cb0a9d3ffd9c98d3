/*
 * Queries and stages changes for employees and for their competences, duties and assignments on a
 * caller-supplied context. Unlike courses, employees are removed outright from their set. The two
 * lookup methods scope assigned duties and assignments to one employee within one risk-assessment
 * document, so the same employee can show different lists per document.
 */
using System.Collections.Generic;
using VallaTix.DAL.Model;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class DipendentiRepository
    {
        public static IList<dipendenti> Get(TELLEZAModel db)
        {
            // Sorted by surname, then by first name among equal surnames.
            return db.Dipendenti.OrderBy(x => x.cognome).ThenBy(x => x.nome).ToList();
        }

        public static void Add(TELLEZAModel db, dipendenti item) { db.Dipendenti.Add(item); }
        /// <summary>
        /// Hard removal; once saved, the row is deleted rather than flagged.
        /// </summary>
        public static void Delete(TELLEZAModel db, dipendenti item) { db.Dipendenti.Remove(item); }

        public static void AddCompetenza(TELLEZAModel db, dipendenti_elenco_competenze c) { db.CompetenzeDipendenti.Add(c); }
        public static void RemoveCompetenza(TELLEZAModel db, dipendenti_elenco_competenze c) { db.CompetenzeDipendenti.Remove(c); }

        public static void AddMansione(TELLEZAModel db, assegnazione_mansione m) { db.MansioniDipendenti.Add(m); }
        public static void RemoveMansione(TELLEZAModel db, assegnazione_mansione m) { db.MansioniDipendenti.Remove(m); }

        public static void AddIncarico(TELLEZAModel db, assegnazione_incarico i) { db.IncarichiDipendenti.Add(i); }
        public static void RemoveIncarico(TELLEZAModel db, assegnazione_incarico i) { db.IncarichiDipendenti.Remove(i); }

        public static IList<assegnazione_mansione> GetMansioniAssegnate(TELLEZAModel db, int idDipendente, int idDocumentoValutazioneRischio)
        {
            // Ordering by the related duty's description is translated into the SQL query through
            // the navigation property.
            return db.MansioniDipendenti.Where(x => x.dipendente == idDipendente && x.FK_DocumentoValutazioneRischio == idDocumentoValutazioneRischio).OrderBy(x=> x.DatiMansione.descrizione).ToList();
        }

        public static IList<assegnazione_incarico> GetIncarichiAssegnati(TELLEZAModel db, int idDipendente, int idDocumentoValutazioneRischio)
        {
            // Same scoping as GetMansioniAssegnate, ordered by the related assignment's
            // description.
            return db.IncarichiDipendenti.Where(x => x.dipendente == idDipendente && x.FK_DocumentoValutazioneRischio == idDocumentoValutazioneRischio).OrderBy(x=> x.DatiIncarico.descrizione).ToList();
        }
    }
}
