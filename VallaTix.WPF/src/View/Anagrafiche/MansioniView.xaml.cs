/*
 * A WPF UserControl whose code-behind loads its markup and routes the Telerik grid's
 * filter-operator loading to a shared helper.
 */
using System.Windows.Controls;
using VallaTix.WPF.Helpers;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Anagrafiche
{
    public partial class MansioniView : UserControl
    {
        public MansioniView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Delegates to GridViewHelpers so this grid's filter operators follow the same handling as
        /// the other views.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
