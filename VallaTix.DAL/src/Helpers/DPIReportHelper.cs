/*
 * Two-string report row; String and string are one type.
 */
namespace VallaTix.DAL.Helpers
{
    using System;

    public class DPIReportHelper
    {
        public string Descrizione { get; set; }
        public String Provenienza { get; set; }
    }
}
