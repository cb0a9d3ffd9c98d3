/*
 * Partial view class with no logic beyond loading its XAML markup.
 */
namespace VallaTix.WPF.View.Sicurezza
{
    public partial class EstrazioneRischiView
    {
        public EstrazioneRischiView()
        {
            this.InitializeComponent();
        }
    }
}
