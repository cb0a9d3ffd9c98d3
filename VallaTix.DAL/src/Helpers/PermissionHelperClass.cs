/*
 * Collects string constants grouped by prefix (AUTH, AN, SIC, FOR), next to two instance
 * properties, FeatureCode and ReadOnly, that pair one code with a read-only flag.
 */
namespace VallaTix.DAL.Helpers
{
    public class PermissionHelperClass
    {
        /// <summary>
        /// These values are const, so they are compiled into every piece of code that reads them.
        /// Changing one therefore means rebuilding each assembly that uses it.
        /// </summary>
        public const string Utenti = "AUTH.Utenti";
        public const string GruppiFunzionali = "AUTH.GruppiFunzionali";

        public const string TitoliStudio = "AN.TitoliStudioViewModel";
        public const string Siti = "AN.SitiViewModel";
        public const string Competenze = "AN.CompetenzeViewModel";
        public const string Qualifiche = "AN.QualificheViewModel";
        public const string Dipendenti = "AN.DipendentiViewModel";

        public const string TipiCorso = "AN.TipiCorsoViewModel";
        public const string Docenti = "AN.DocentiViewModel";
        public const string Corsi = "AN.CorsiViewModel";
        public const string DPI = "AN.DPI";

        public const string Procedure = "AN.Procedure";

        public const string LuoghiVisiteEsami = "AN.LuoghiVisiteEsami";
        public const string Esami = "AN.Esami";
        public const string VisiteMediche = "AN.VisiteMediche";
        public const string SorveglianzaSanitaria = "AN.SorveglianzaSanitaria";
        /// <summary>
        /// FeatureCode and ReadOnly are the only instance state. FeatureCode accepts any string,
        /// not just the constants here, and ReadOnly is false unless set.
        /// </summary>
        public string FeatureCode { get; set; }
        public bool ReadOnly { get; set; }
        /// <summary>
        /// More AN constants follow the instance properties; where a const is placed in the class
        /// has no effect on its value.
        /// </summary>
        public const string ProdottiChimici = "AN.ProdottiChimici";
        public const string Attrezzature = "AN.Attrezzature";
        public const string Mezzi = "AN.Mezzi";
        public const string LuoghiLavoro = "AN.LuoghiLavoro";
        public const string Incarichi = "AN.Incarichi";
        public const string ProbabilitaRischio = "AN.ProbabilitaRischio";
        public const string DannoRischio = "AN.DannoRischio";
        public const string Attivita = "AN.Attivita";
        public const string Mansioni = "AN.Mansioni";
        public const string Rischi= "AN.Rischi";
        public const string GradiRischio = "AN.GradiRischio";

        public const string EstrazioneRischi = "SIC.EstrazioneRischi";
        public const string DocumentoValutazioneRischio = "SIC.DocumentoValutazioneRischio";

        public const string CaricaFormazioneViewModel = "FOR.CaricaFormazioneViewModel";
        public const string SchedaFormazioneViewModel = "FOR.SchedaFormazioneViewModel";
        public const string ReportFormazioneViewModel = "FOR.ReportFormazioneViewModel";
    }
}
