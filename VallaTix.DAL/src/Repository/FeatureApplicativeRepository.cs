/*
 * Looks up one application feature row by its CodiceFeature value and returns null when no row
 * matches.
 */
using VallaTix.DAL.Model;
using System.Linq;

namespace VallaTix.DAL.Repository
{
    public static class FeatureApplicativeRepository
    {
        public static adm_FeatureApplicative GetFeatureByCode(TELLEZAModel db, string featureCode)
        {
            return db.FeatureApplicative.FirstOrDefault(x => x.CodiceFeature == featureCode);
        }
    }
}
