/*
 * Popup window code-behind that closes itself when its SelezioneGradoRischioViewModel raises
 * RequestClose; unlike the other popups it has no grid filter handler.
 */
using System.Windows;

namespace VallaTix.WPF.View.Popup
{
    public partial class SelezioneGradoRischioView : Window
    {
        ViewModel.Popup.SelezioneGradoRischioViewModel viewModel;

        public SelezioneGradoRischioView()
        {
            InitializeComponent();
            this.DataContextChanged += SelezioneGradoRischioView_DataContextChanged;
        }

        void SelezioneGradoRischioView_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // A DataContext of another type is ignored, so no close request can reach the
                // window.
                viewModel = this.DataContext as ViewModel.Popup.SelezioneGradoRischioViewModel;
                if (viewModel != null)
                {
                    viewModel.RequestClose += new System.EventHandler(viewModel_RequestClose);
                }
            }
        }

        void viewModel_RequestClose(object sender, System.EventArgs e)
        {
            // Called only from the view model's RequestClose event.
            Close();
        }
    }
}
