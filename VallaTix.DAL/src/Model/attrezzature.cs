/*
 * Entity Framework entity for an equipment item in the current risk-evaluation document, holding a
 * description, notes and an active flag. It also holds the item's lists of risks and courses. The
 * text and flag setters call OnPropertyChanged with the member name from NameOf. IsValid requires
 * a non-blank description.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Equipment item with its risks and courses. New items start active (attiva, feminine, unlike
    /// the other registers).
    /// </summary>
    [Table("attrezzature")]
    public class attrezzature : EntityBaseClass
    {
        public attrezzature()
        {
            attiva = true;
            // The collections are created here so a new item can take risks and courses before it
            // is saved. ObservableCollection lets bound lists follow adds and removes.
            RischiAssociati = new ObservableCollection<attrezzature_elenco_rischi>();
            CorsiAssociati = new ObservableCollection<attrezzature_elenco_corsi>();
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        public string descrizione
        {
            get { return _descrizione; }
            set
            {
                _descrizione = value;
                OnPropertyChanged(this.NameOf(p => p.descrizione));
            }
        }
        private string _descrizione;
        public string note
        {
            get { return _note; }
            set
            {
                _note = value;
                OnPropertyChanged(this.NameOf(p => p.note));
            }
        }
        private string _note;
        public bool attiva
        {
            get { return _attiva; }
            set
            {
                _attiva = value;
                OnPropertyChanged(this.NameOf(p => p.attiva));
            }
        }
        private bool _attiva;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // Whitespace-only text counts as missing: "   " fails, while " Scala " passes as it
            // is, because nothing trims it.
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<attrezzature_elenco_rischi> RischiAssociati { get; set; }
        public virtual ObservableCollection<attrezzature_elenco_corsi> CorsiAssociati { get; set; }
        #endregion
    }
}
