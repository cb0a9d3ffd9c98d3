/*
 * Popup window code-behind that closes itself when its ArgomentiViewModel raises RequestClose and
 * hands RadGridView filter operator loading to the shared GridViewHelpers routine.
 */
using VallaTix.WPF.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Popup
{
    /// <summary>
    /// Interaction logic for ArgomentiView.xaml
    /// </summary>
    public partial class ArgomentiView : Window
    {
        ViewModel.Popup.ArgomentiViewModel viewModel;

        public ArgomentiView()
        {
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ArgomentiView_DataContextChanged);
        }

        void ArgomentiView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                viewModel = this.DataContext as ViewModel.Popup.ArgomentiViewModel;
                // Unlike the other popups there is no type check, so the DataContext must be an
                // ArgomentiViewModel; each new DataContext adds another subscription.
                viewModel.RequestClose += new EventHandler(viewModel_RequestClose);
            }
        }

        void viewModel_RequestClose(object sender, EventArgs e)
        {
            Close();
        }


        /// <summary>
        /// Delegates so the filter operator list is defined in one place.
        /// </summary>
        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
