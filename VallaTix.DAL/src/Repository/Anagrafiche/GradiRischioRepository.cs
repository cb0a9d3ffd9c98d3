/*
 * Reads and edits risk grades across all documents. Get sorts by Descrizione and can keep only
 * rows whose Attivo equals true.
 */
using System.Collections.Generic;
using System.Linq;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Repository.Anagrafiche {
    public static class GradiRischioRepository {
        public static IList<gradi_rischio> Get(TELLEZAModel db, bool soloAttivi = false) {
            var list = db.GradiRischio as IQueryable<gradi_rischio>;
            if (soloAttivi) list = list.Where(x => x.Attivo == true);
            return list.OrderBy(x => x.Descrizione).ToList();
        }

        public static void Add(TELLEZAModel db, gradi_rischio item) {
            db.GradiRischio.Add(item);
        }

        public static void Delete(TELLEZAModel db, gradi_rischio item) {
            db.GradiRischio.Remove(item);
        }

        /// <summary>
        /// Returns the first grade whose FK_ProbabilitaRischio and FK_DannoRischio match the two
        /// ids, or null when none does. For example, (2, 5) finds the row with probability 2 and
        /// damage 5. Attivo is not checked.
        /// </summary>
        public static gradi_rischio GetByProbabilitaEDanno(TELLEZAModel db, int idProbabilita, int idDanno) {
            return db.GradiRischio.FirstOrDefault(x => x.FK_DannoRischio == idDanno && x.FK_ProbabilitaRischio == idProbabilita);
        }
    }
}
