/*
 * Holds a Descrizione and a Note plus eight lists of report helper items for one Attivita entry.
 * MansioniReportHelper nests these objects in its LstAttivita, so each one carries its own
 * separate lists.
 */
namespace VallaTix.DAL.Helpers
{
    using System.Collections.Generic;

    public class AttivitaHelperClass
    {
        /// <summary>
        /// Each list starts as an empty List, so a new instance never exposes a null collection and
        /// callers can add items without checking first. The setters stay public, so a caller can
        /// still replace any list, including with null.
        /// </summary>
        public AttivitaHelperClass()
        {
            LstCompetenze = new List<CompetenzeReportHelper>();
            LstAttrezzature = new List<AttrezzatureReportHelper>();
            LstMezzi = new List<MezziReportHelper>();
            LstLuoghiLavoro = new List<LuoghiLavoroReportHelper>();
            LstProdottiChimici = new List<ProdottiChimiciReportHelper>();
            LstProcedure = new List<ProcedureHelperClass>();
            LstRischi = new List<RischiReportHelper>();
            LstCorsi = new List<CorsiReportHelper>();
        }

        public string Descrizione { get; set; }

        public string Note { get; set; }

        public List<CompetenzeReportHelper> LstCompetenze      { get; set; }
        public List<AttrezzatureReportHelper> LstAttrezzature   { get; set; }
        public List<MezziReportHelper> LstMezzi                 { get; set; }
        public List<LuoghiLavoroReportHelper> LstLuoghiLavoro   { get; set; }
        public List<ProdottiChimiciReportHelper> LstProdottiChimici { get; set; }
        public List<ProcedureHelperClass> LstProcedure          { get; set; }
        public List<RischiReportHelper> LstRischi               { get; set; }
        public List<CorsiReportHelper> LstCorsi                 { get; set; }
    }
}
