/*
 * Keeps the list of work places linked to the parent's current activity. One link at a time sits
 * in CurrentItem for creation, editing or removal, and the context given to the constructor
 * persists it. A change of CurrentAttivita on the parent drops the cached list so it is queried
 * again for the new activity. After a successful Save, Delete or Undo the selection is cleared,
 * which disables the edit fields and the Save, Delete and Undo commands.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.AttivitaItems
{
  public class AttivitaLuoghiLavoroViewModel : ViewModelBase
  {
    #region Proprietà
    //Riferimenti UI
    private TELLEZAModel _db;
    /// <summary>
    /// Source of CurrentAttivita, which selects which links are listed and is set on every new
    /// link.
    /// </summary>
    private AttivitaViewModel _parent;

    /// <summary>
    /// Link in the editor; null means no selection, and Save, Delete and Undo are disabled then.
    /// </summary>
    private attivita_elenco_luoghi _currentItem;
    private bool _isSelected;
    /// <summary>
    /// Active work places offered for selection, read on first access and never refreshed
    /// afterwards.
    /// </summary>
    private IList<luoghi_lavoro> _lstItems;

    private RelayCommand _newCommand;
    private RelayCommand _saveCommand;
    private RelayCommand _deleteCommand;
    private RelayCommand _undoCommand;
    /// <summary>
    /// Cache of links for the current activity; setting it to null makes the getter query again.
    /// </summary>
    private ObservableCollection<attivita_elenco_luoghi> _lstLuoghiAttivita;
    #endregion

    #region Inizializzazione
    public AttivitaLuoghiLavoroViewModel(TELLEZAModel db, AttivitaViewModel parent)
    {
      _db = db;
      _parent = parent;
      // Listening to the parent is what resets the link list whenever another activity is chosen.
      _parent.PropertyChanged += _parent_PropertyChanged;
    }

    private void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == this._parent.NameOf(p => p.CurrentAttivita))
      {
        // Clearing the field and then raising the notification makes bound views read the getter,
        // which rebuilds the list for the new activity.
        _lstLuoghiAttivita = null;
        this.OnPropertyChanged(this.NameOf(p => p.LstLuoghiAttivita));
      }
    }
    #endregion
    #region Eventi Command
    private void New()
    {
      try
      {
        // Its id remains 0 until persisted; Save uses that to choose between insert and plain
        // update.
        this.CurrentItem = new attivita_elenco_luoghi() { DettaglioAttivita = this._parent.CurrentAttivita };
      }
      catch (Exception ex)
      {
        HandleError(this, "Errore associazione nuovo luogo di lavoro all'attività", ex);
      }
    }
    private void Save()
    {
      try
      {
        // Invalid input leaves the method without any change, keeping the link selected for
        // correction.
        if (_currentItem.IsValid())
        {
          // Only unsaved links need adding to the context; links already stored are tracked, and
          // SaveChanges persists their edits.
          if (this.CurrentItem.id == 0)
          {
            AttivitaRepository.AggiungiLuogoLavoro(_db, _currentItem);
            // If saving throws, the new item stays in the context and selected, so it can be
            // corrected and saved again; the guard keeps it listed once.
            if (!LstLuoghiAttivita.Contains(_currentItem)) LstLuoghiAttivita.Add(_currentItem);
          }
          _db.SaveChanges();
          // Reached only when SaveChanges did not throw; on failure the link remains selected and
          // editable.
          this.CurrentItem = null;
          this.ShowInfo("Dati salvati correttamente");
        }
      }
      catch (Exception ex)
      {
        HandleError(this, "Errore salvataggio luogo di lavoro attività", ex);
      }
    }
    private void Delete()
    {
      try
      {
        if (AskQuestion("Rimuovere il luogo di lavoro selezionata dall'attività?") == MessageBoxResult.Yes)
        {
          AttivitaRepository.RimuoviLuogoLavoro(_db, _currentItem);
          _db.SaveChanges();
          // Removing from the list after SaveChanges means the view still shows the link if the
          // delete fails.
          LstLuoghiAttivita.Remove(_currentItem);
          this.CurrentItem = null;
        }
      }
      catch (Exception ex)
      {
        HandleError(this, "Errore eliminazione luogo di lavoro attività", ex);
        // Handing the item to the context's Undo after a failed delete keeps the pending removal
        // from being written by a later SaveChanges, and clears the selection.
        Undo();
      }
    }
    private void Undo()
    {
      try
      {
        // Should this call throw, the selection is kept because CurrentItem is set only
        // afterwards.
        _db.Undo(_currentItem);
        this.CurrentItem = null;
      }
      catch (Exception ex)
      {
        HandleError(this, "Errore annullamento modifiche luogo di lavoro attività", ex);
      }
    }
    #endregion

    #region Proprietà pubbliche
    public AttivitaViewModel Parent
    {
      get { return _parent; }
    }

    public IList<luoghi_lavoro> LstItems
    {
      get
      {
        // Only rows with attivo set are kept; the result is cached, so later activations need a
        // new view model.
        if (_lstItems == null)
          _lstItems = LuoghiLavoroRepository.Get(_db).Where(x => x.attivo).ToList();
        return _lstItems;
      }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        _isSelected = value;
        this.OnPropertyChanged(this.NameOf(p => p.IsSelected));
      }
    }

    public attivita_elenco_luoghi CurrentItem
    {
      get { return _currentItem; }
      set
      {
        _currentItem = value;
        this.OnPropertyChanged(this.NameOf(p => p.CurrentItem));
        // FieldsEnabled depends on CurrentItem, so bindings to it must hear about the change as
        // well.
        this.OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
      }
    }

    public ObservableCollection<attivita_elenco_luoghi> LstLuoghiAttivita
    {
      get
      {
        // Null while the parent has no activity; once one is set, the first read loads its links
        // by id.
        if (_lstLuoghiAttivita == null && _parent.CurrentAttivita != null)
          _lstLuoghiAttivita = new ObservableCollection<attivita_elenco_luoghi>(AttivitaRepository.GetLuoghiLavoro(_db, _parent.CurrentAttivita.id));
        return _lstLuoghiAttivita;
      }
    }

    public bool FieldsEnabled
    {
      get { return _currentItem != null; }
    }
    #endregion

    #region Command
    public ICommand NewCommand
    {
      get
      {
        if (_newCommand == null)
          _newCommand = new RelayCommand(param => New());
        return _newCommand;
      }
    }

    public ICommand SaveCommand
    {
      get
      {
        // Commands are built once; apart from New, they run only when a link is selected.
        if (_saveCommand == null)
          _saveCommand = new RelayCommand(param => Save(), param => _currentItem != null);
        return _saveCommand;
      }
    }

    public ICommand DeleteCommand
    {
      get
      {
        if (_deleteCommand == null)
          _deleteCommand = new RelayCommand(param => Delete(), param => _currentItem != null);
        return _deleteCommand;
      }
    }

    public ICommand UndoCommand
    {
      get
      {
        if (_undoCommand == null)
          _undoCommand = new RelayCommand(param => Undo(), param => _currentItem != null);
        return _undoCommand;
      }
    }
    #endregion
  }
}
