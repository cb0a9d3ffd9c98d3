/*
 * Partial class for a view that its constructor builds entirely from XAML.
 */
namespace VallaTix.WPF.View
{
    public partial class MainStatusWindowView
    {
        public MainStatusWindowView()
        {
            this.InitializeComponent();
        }
    }
}
