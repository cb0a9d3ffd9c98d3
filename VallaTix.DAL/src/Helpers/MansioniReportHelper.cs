/*
 * Groups a Descrizione and a Note with eleven lists of report helper items for one Mansioni entry.
 * Among them, LstAttivita holds AttivitaHelperClass objects, and each of those carries its own
 * lists. The constructor fills every list with an empty collection.
 */
using System.Collections.Generic;

namespace VallaTix.DAL.Helpers
{
    public class MansioniReportHelper
    {
        public string Descrizione { get; set; }
        public string Note { get; set; }
        public List<CompetenzeReportHelper> LstCompetenze { get; set; }
        public List<RischiReportHelper> LstRischi { get; set; }
        public List<CorsiReportHelper> LstCorsi { get; set; }
        public List<IncarichiReportHelper> LstIncarichi { get; set; }
        public List<AttivitaHelperClass> LstAttivita { get; set; }

        public List<AttrezzatureReportHelper> LstAttrezzature { get; set; }
        public List<MezziReportHelper> LstMezzi { get; set; }
        public List<LuoghiLavoroReportHelper> LstLuoghiLavoro { get; set; }
        public List<ProdottiChimiciReportHelper> LstProdottiChimici { get; set; }
        public List<ProcedureHelperClass> LstProcedure { get; set; }

        /// <summary>
        /// All eleven lists start empty, including LstDPI, which is declared after the constructor,
        /// so a new instance holds no null collection. Items added later to LstAttivita bring their
        /// own separate lists.
        /// </summary>
        public MansioniReportHelper()
        {
            LstCompetenze = new List<CompetenzeReportHelper>();
            LstRischi = new List<RischiReportHelper>();
            LstCorsi = new List<CorsiReportHelper>();
            LstIncarichi = new List<IncarichiReportHelper>();
            LstAttivita = new List<AttivitaHelperClass>();
            LstAttrezzature = new List<AttrezzatureReportHelper>();
            LstMezzi = new List<MezziReportHelper>();
            LstLuoghiLavoro = new List<LuoghiLavoroReportHelper>();
            LstProdottiChimici = new List<ProdottiChimiciReportHelper>();
            LstProcedure = new List<ProcedureHelperClass>();
            LstDPI = new List<DPIReportHelper>();
        }

        /// <summary>
        /// This property is declared below the constructor but still set there, because the order
        /// of declarations in a class does not change initialisation.
        /// </summary>
        public List<DPIReportHelper> LstDPI { get; set; }
    }
}
