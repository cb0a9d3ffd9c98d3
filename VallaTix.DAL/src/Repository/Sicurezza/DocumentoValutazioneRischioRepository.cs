/*
 * Lists DocumentoValutazioneRischio rows by Nome, optionally keeping only those not flagged
 * IsDeleted. It also stages new rows and soft-deletes existing ones by setting that flag.
 */
using VallaTix.DAL.Model;
using System.Collections.Generic;
using System.Linq;

namespace VallaTix.DAL.Repository.Sicurezza
{
    public static class DocumentoValutazioneRischioRepository
    {
        public static IList<DocumentoValutazioneRischio> Get(TELLEZAModel db,bool soloAttivi=false)
        {
            IQueryable<DocumentoValutazioneRischio> list = db.DocumentoValutazioneRischio;
            // soloAttivi narrows the query before it is ordered; when it is false, rows flagged
            // IsDeleted are returned too.
            if (soloAttivi)
                list = list.Where(x => x.IsDeleted == false);
            return list.OrderBy(x => x.Nome).ToList();
        }

        public static void Add(TELLEZAModel db, DocumentoValutazioneRischio item)
        {
            db.DocumentoValutazioneRischio.Add(item);
             
        }

        public static void Delete(TELLEZAModel db, DocumentoValutazioneRischio item)
        {
            // Deletion keeps the row and only sets IsDeleted, then saves at once, whereas Add
            // leaves saving to the caller.
            item.IsDeleted = true;
            db.SaveChanges();
        }
    }
}
