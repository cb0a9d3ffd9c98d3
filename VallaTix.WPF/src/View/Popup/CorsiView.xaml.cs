/*
 * Popup window code-behind for CorsiViewModel: the window closes when the view model raises
 * RequestClose, and RadGridView filter operator loading goes to GridViewHelpers.
 */
using VallaTix.WPF.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace VallaTix.WPF.View.Popup
{
    /// <summary>
    /// Interaction logic for CorsiView.xaml
    /// </summary>
    public partial class CorsiView : Window
    {
        ViewModel.Popup.CorsiViewModel viewModel;
        public CorsiView()
        {
            InitializeComponent();
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(CorsiView_DataContextChanged);
        }

        void CorsiView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                viewModel = this.DataContext as ViewModel.Popup.CorsiViewModel;
                // A DataContext of any other type is ignored, leaving the window open until the
                // user closes it.
                if (viewModel != null)
                {
                    viewModel.RequestClose += new EventHandler(viewModel_RequestClose);
                }
            }
        }

        void viewModel_RequestClose(object sender, EventArgs e)
        {
            // Close runs on the view model's request, so the view model decides when the popup
            // ends.
            Close();
        }

        private void RadGridView_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            // Same shared filter setup used by the other grid popups.
            GridViewHelpers.RadGridView_FilterOperatorsLoading(sender, e);
        }
    }
}
