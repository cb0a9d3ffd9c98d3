using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    /// <summary>
    /// Exam types, not scoped to any document, sorted by description.
    /// </summary>
    public static class TipologieEsamiRepository {
        public static IList<esame> Get(TELLEZAModel db) {
            return db.Esami.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, esame item) {
            db.Esami.Add(item);
        }

        public static void Delete(TELLEZAModel db, esame item) {
            db.Esami.Remove(item);
        }
    }
}
