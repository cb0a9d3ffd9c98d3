/*
 * Code-behind for a WPF user control that holds no state and passes its grid's filter-operator
 * loading event to a shared helper.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using VallaTix.WPF.Helpers;

namespace VallaTix.WPF.View.Anagrafiche.AttivitaItems
{
    /// <summary>
    /// Interaction logic for AttivitaRischiView.xaml
    /// </summary>
    public partial class AttivitaRischiView : UserControl
    {
        public AttivitaRischiView()
        {
            // Builds the visual tree from the XAML.
            InitializeComponent();
        }
        /// <summary>
        /// Referenced by name from the XAML, so renaming it requires changing the markup too.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
