/*
 * Manages courses and their topics, schedules and attachments on a caller-supplied context. Get
 * returns only courses not flagged as deleted, sorted by name. Removing a course only sets its
 * flag, while child items are added to and removed from their own sets; all changes wait for the
 * caller to save the context.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository
{
    public static class CorsiRepository
    {
        public static IList<corsi> Get(TELLEZAModel db)
        {
            // Soft-deleted courses are excluded.
            return db.Corsi.Where(x => x.IsDeleted == false).OrderBy(x => x.nome).ToList();
        }

        public static void Add(TELLEZAModel db, corsi item) { db.Corsi.Add(item); }
        /// <summary>
        /// Soft delete: the row stays in the table and persists as deleted only if the item is
        /// tracked by a context that is later saved; the db argument is not used.
        /// </summary>
        public static void Delete(TELLEZAModel db, corsi item) { item.IsDeleted = true; }

        public static void AggiungiArgomento(TELLEZAModel db, argomenti_corsi item) { db.ArgomentiCorsi.Add(item); }
        public static void RimuoviArgomento(TELLEZAModel db, argomenti_corsi item) { db.ArgomentiCorsi.Remove(item); }

        public static void AggiungiProgrammazione(TELLEZAModel db, programmazione_corsi item) { db.ProgrammazioneCorsi.Add(item); }
        public static void RimuoviProgrammazione(TELLEZAModel db, programmazione_corsi item) { db.ProgrammazioneCorsi.Remove(item); }

        public static void AggiungiAllegato(TELLEZAModel db, allegati_corsi item) { db.AllegatiCorsi.Add(item); }
        public static void RimuoviAllegato(TELLEZAModel db, allegati_corsi item) { db.AllegatiCorsi.Remove(item); }

        /// <summary>
        /// Returns an unexecuted, unordered query that runs only when enumerated, so the context
        /// must still be alive at that point.
        /// </summary>
        public static IEnumerable<argomenti_corsi> GetArgomentiByIdCorso(TELLEZAModel db, int idCorso)
        {
            return
                from ac in db.ArgomentiCorsi
                where ac.fk_corso == idCorso
                select ac;
        }
    }
}
