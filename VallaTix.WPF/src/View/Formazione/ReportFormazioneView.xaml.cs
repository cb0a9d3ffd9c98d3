/*
 * Partial view class whose constructor only loads the markup declared in XAML.
 */
namespace VallaTix.WPF.View.Formazione
{
    public partial class ReportFormazioneView
    {
        public ReportFormazioneView()
        {
            this.InitializeComponent();
        }
    }
}
