/*
 * Report row with four strings, an int ValoreGradoRischio and a WPF Color.
 */
namespace VallaTix.DAL.Helpers
{
    using System.Windows.Media;

    public class RischiReportHelper
    {
        public string Rischio { get; set; }
        public string GradoRischio { get; set; }
        public string Note { get; set; }
        public string Provenienza { get; set; }
        public int ValoreGradoRischio { get; set; }
        /// <summary>
        /// Color is a struct, so an unset BackgroundColor has all channels at zero.
        /// </summary>
        public Color BackgroundColor { get; set; }
    }
}
