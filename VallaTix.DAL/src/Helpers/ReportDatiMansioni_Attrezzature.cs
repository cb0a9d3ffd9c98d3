namespace VallaTix.DAL.Helpers
{
    /// <summary>
    /// Adds role and activity names to the inherited equipment fields.
    /// </summary>
    public class ReportDatiMansioni_Attrezzature : AttrezzatureReportHelper
    {
        /// <summary>
        /// Gets or sets the mansione.
        /// </summary>
        public string Mansione { get; set; }
        /// <summary>
        /// Gets or sets the attivita.
        /// </summary>
        public string Attivita { get; set; }
    }
}
