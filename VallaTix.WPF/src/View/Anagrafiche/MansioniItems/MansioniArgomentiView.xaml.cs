/*
 * InitializeComponent in the constructor builds this control from its XAML; no fields, handlers or
 * other members follow.
 */
using System.Windows.Controls;

namespace VallaTix.WPF.View.Anagrafiche.MansioniItems
{
    /// <summary>
    /// Interaction logic for MansioniArgomentiView.xaml
    /// </summary>
    public partial class MansioniArgomentiView : UserControl
    {
        public MansioniArgomentiView()
        {
            InitializeComponent();
        }
    }
}
