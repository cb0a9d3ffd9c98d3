/*
 * WPF user control with no logic of its own: the constructor loads the layout declared in XAML.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniRischiView.xaml
    /// </summary>
    public partial class MansioniRischiView : UserControl
    {
        public MansioniRischiView()
        {
            InitializeComponent();
        }
    }
}
