using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    /// <summary>
    /// Medical visit types, not scoped to any document, sorted by description.
    /// </summary>
    public static class VisiteMedicheRepository {
        public static IList<visite_mediche> Get(TELLEZAModel db) {
            return db.VisiteMediche.OrderBy(x => x.descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, visite_mediche item) {
            db.VisiteMediche.Add(item);
        }

        public static void Delete(TELLEZAModel db, visite_mediche item) {
            db.VisiteMediche.Remove(item);
        }
    }
}
