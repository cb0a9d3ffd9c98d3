/*
 * A WPF UserControl that loads its markup and hands the Telerik grid's filter-operator loading to
 * a shared helper.
 */
using System.Windows.Controls;
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class AttivitaView : UserControl
    {
        public AttivitaView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Delegates to GridViewHelpers so this grid's filter operators match those of the other
        /// views that use it.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
