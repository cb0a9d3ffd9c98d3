/*
 * Partial view class: construction only loads its XAML-declared content.
 */
namespace VallaTix.WPF.View.Sicurezza
{
    public partial class DocumentiValutazioneRischioView
    {
        public DocumentiValutazioneRischioView()
        {
            this.InitializeComponent();
        }
    }
}
