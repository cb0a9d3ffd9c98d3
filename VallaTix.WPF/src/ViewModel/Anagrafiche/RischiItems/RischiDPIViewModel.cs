/*
 * Keeps the protective equipment links of the risk selected in a RischiViewModel parent in an
 * observable list that loads on first read. It also keeps a cached list of active equipment to
 * choose from. When the parent's CurrentRischio changes, the cached links are dropped and a notice
 * makes bound views reload them through RischiRepository.GetDPI. New prepares an unsaved
 * CurrentItem for the current risk. Save adds it with RischiRepository.AggiungiDPI while its id is
 * 0, then calls SaveChanges. Delete and Undo act on the same selection, and Save, Delete and Undo
 * are enabled only while CurrentItem is set.
 */
using EVNODOR.WPFUtils.Common;
using EVNODOR.WPFUtils.ViewModel;
using VallaTix.DAL.Model;
using VallaTix.DAL.Repository.Anagrafiche;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VallaTix.WPF.ViewModel.Anagrafiche.RischiItems
{
	/// <summary>
	/// Edits the protective equipment links of the risk selected in the parent view model, sharing
	/// the parent's TELLEZAModel context.
	/// </summary>
	public class RischiDPIViewModel : ViewModelBase
    {
		#region Private Members

		private TELLEZAModel _db;

		private RischiViewModel _parent;

		/// <summary>
		/// Link being edited. Null turns off FieldsEnabled and the Save, Delete and Undo commands.
		/// </summary>
		private rischi_elenco_dpi _currentItem;

		private bool _isSelected;

		/// <summary>
		/// Active equipment offered for a link. It loads once and is kept when the risk changes.
		/// </summary>
		private IList<dpi> _lstItems;

		private RelayCommand _newCommand;
		private RelayCommand _saveCommand;
		private RelayCommand _deleteCommand;
		private RelayCommand _undoCommand;

		/// <summary>
		/// Cached links of the current risk. It is null until first read and reset on each
		/// CurrentRischio change.
		/// </summary>
		private ObservableCollection<rischi_elenco_dpi> _lstAssociazioni;

        #endregion // Private Members

		#region Ctor

		public RischiDPIViewModel(TELLEZAModel db, RischiViewModel parent)
		{
			_db = db;
			_parent = parent;

			_parent.PropertyChanged += _parent_PropertyChanged;
		}

		#endregion // Ctor

		#region Events handler

		void _parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only CurrentRischio triggers the reset. The list is reloaded lazily when bound views
			// read LstAssociazioni after the notice.
			if (e.PropertyName == this._parent.NameOf(p => p.CurrentRischio))
			{
				_lstAssociazioni = null;

				OnPropertyChanged(this.NameOf(p => p.LstAssociazioni));
			}
		}

		#endregion // Events handler

		#region Private Methods

		private void New()
		{
			try
			{
				// Tied to the current risk, but left out of the context and the list until Save.
				this.CurrentItem = new rischi_elenco_dpi()
				{
					DettaglioRischio = _parent.CurrentRischio,
				};
			}
			catch (Exception ex)
			{
				HandleError(this, "Errore associazione nuovo DPI al rischio", ex);
			}
		}

		private void Save()
		{
			try
			{
				// An invalid link is left as is. An id of 0 means it was never stored, so it is
				// added through the repository before SaveChanges.
				if (_currentItem.IsValid())
				{
					if (this.CurrentItem.id == 0)
					{
						RischiRepository.AggiungiDPI(_db, _currentItem);

                        // If saving throws, the new item stays in the context and selected, so it
                        // can be corrected and saved again; the guard keeps it listed once.
                        if (!this.LstAssociazioni.Contains(_currentItem)) this.LstAssociazioni.Add(_currentItem);
                    }

                    _db.SaveChanges();

					this.CurrentItem = null;

					this.ShowInfo("Dati salvati correttamente");
				}

			}
			catch (Exception ex)
			{
				HandleError(this, "Errore salvataggio associazione DPI / rischio", ex);
			}
		}

		private void Delete()
		{
			try
			{
				// The list entry is removed only after SaveChanges succeeds, so a failed delete
				// leaves the link listed.
				if (AskQuestion("Rimuovere il DPI selezionato dal rischio?") == MessageBoxResult.Yes)
				{
					RischiRepository.RimuoviDPI(_db, _currentItem);

					_db.SaveChanges();

					this.LstAssociazioni.Remove(_currentItem);

					this.CurrentItem = null;
				}

			}
			catch (Exception ex)
			{
				HandleError(this, "Errore eliminazione associazione DPI / rischio", ex);

				// Reverts the pending removal in the context and clears the selection.
				Undo();
			}
		}

		private void Undo()
		{
			try
			{
				// Reverts the tracked state of the selected link, then drops the selection.
				_db.Undo(_currentItem);

				this.CurrentItem = null;
			}
			catch (Exception ex)
			{
				HandleError(this, "Errore annullamento modifiche sanitaria selezionata rischio", ex);
			}
		}

		#endregion // Private Methods

		#region Public Members

		public RischiViewModel Parent
		{
			get { return _parent; }
		}

		public IList<dpi> LstItems
		{
			get
			{
				if (_lstItems == null)
				{
					// The false argument is passed to DpiRepository.Get as it is, and attivo
					// filters what Get returns. The result is frozen into a list for the life of
					// this view model.
					_lstItems = DpiRepository.Get(_db, false).Where(x => x.attivo).ToList();
				}

				return _lstItems;
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;

				OnPropertyChanged(this.NameOf(p => p.IsSelected));
			}
		}

		public rischi_elenco_dpi CurrentItem
		{
			get { return _currentItem; }
			set
			{
				_currentItem = value;

				OnPropertyChanged(this.NameOf(p => p.CurrentItem));
				OnPropertyChanged(this.NameOf(p => p.FieldsEnabled));
			}
		}

		public ObservableCollection<rischi_elenco_dpi> LstAssociazioni
		{
			get
			{
				if (_lstAssociazioni == null
					&& this.Parent.CurrentRischio != null)
				{
					// Returns null while the parent has no current risk, and loads once per risk
					// otherwise.
					_lstAssociazioni = new ObservableCollection<rischi_elenco_dpi>(RischiRepository.GetDPI(_db, this.Parent.CurrentRischio.id));
				}

				return _lstAssociazioni;
			}
		}

		public bool FieldsEnabled
		{
			get
			{
				return this.CurrentItem != null;
			}
		}

		#endregion // Public Members

		#region Commands

		public ICommand NewCommand
		{
			get
			{
				if (_newCommand == null)
				{
					// Created on first read and reused. New has no CanExecute, so it is always
					// enabled.
					_newCommand = new RelayCommand(param => this.New());
				}
				return _newCommand;
			}
		}

		public ICommand SaveCommand
		{
			get
			{
				if (_saveCommand == null)
				{
					// Save, Delete and Undo can run only while a link is selected.
					_saveCommand = new RelayCommand(param => this.Save(), (param) => this.CurrentItem != null);
				}
				return _saveCommand;
			}
		}

		public ICommand DeleteCommand
		{
			get
			{
				if (_deleteCommand == null)
				{
					_deleteCommand = new RelayCommand(param => this.Delete(), (param) => this.CurrentItem != null);
				}
				return _deleteCommand;
			}
		}

		public ICommand UndoCommand
		{
			get
			{
				if (_undoCommand == null)
				{
					_undoCommand = new RelayCommand(param => this.Undo(), (param) => this.CurrentItem != null);
				}
				return _undoCommand;
			}
		}

		#endregion // Commands
	}
}
