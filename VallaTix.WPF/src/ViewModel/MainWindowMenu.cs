/*
 * Workspace view model whose constructor is empty, adding no state or behaviour of its own.
 */
using System.Data.Entity;
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;

namespace VallaTix.WPF.ViewModel
{
    public class MainWindowMenu : WorkspaceViewModel
    {


        #region Constructor

        public MainWindowMenu()
        {

        }

        #endregion // Constructor

    }
}
