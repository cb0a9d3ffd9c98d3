/*
 * Partial view class whose constructor only loads the content declared in its XAML.
 */
namespace VallaTix.WPF.View.Formazione
{
    public partial class CaricaFormazioneView
    {
        public CaricaFormazioneView()
        {
            this.InitializeComponent();
        }
    }
}
