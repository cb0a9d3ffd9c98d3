/*
 * Code-behind whose constructor does nothing but load the view's markup through
 * InitializeComponent.
 */
namespace VallaTix.WPF.View.Autorizzazioni
{
    public partial class GruppiFunzionaliView
    {
        public GruppiFunzionaliView()
        {
            this.InitializeComponent();
        }
    }
}
