/*
 * Models a chemical product of the current risk-evaluation document, with its linked risk rows and
 * course rows. The constructor creates both link collections empty and sets the current document
 * key. Unlike most entities here, the product has no active flag, so new products get no attivo
 * default. Setters store the value and then call OnPropertyChanged. IsValid requires a non-blank
 * descrizione.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Chemical product with its risks and courses. The code calls the product name descrizione; it
    /// is stored in the nome column.
    /// </summary>
    [Table("prodotti_chimici")]
    public class prodotti_chimici : EntityBaseClass
    {
        public prodotti_chimici()
        {
            // Both collections exist from construction, so code can add link rows without a null
            // check, even before the product is saved.
            RischiAssociati = new ObservableCollection<prodotti_chimici_elenco_rischi>();
            CorsiAssociati = new ObservableCollection<prodotti_chimici_elenco_corsi>();
            FK_DocumentoValutazioneRischio = ModelGlobals.Instance.IdDocumentoValutazioneRischioCorrente;
        }

        #region Campi Tabella
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int id { get; set; }
        public int FK_DocumentoValutazioneRischio { get; set; }
        /// <summary>
        /// Queries must use the property name. The repository sorts on descrizione, and the
        /// translated query orders by the nome column.
        /// </summary>
        [Column("nome")]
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
        public string numero_CAS
        {
            get { return _numero_CAS; }
            set
            {
                _numero_CAS = value;
                OnPropertyChanged(this.NameOf(p => p.numero_CAS));
            }
        }
        private string _numero_CAS;
        /// <summary>
        /// Defaults to false, because the constructor leaves it unset.
        /// </summary>
        public bool stato_Fisico
        {
            get { return _stato_Fisico; }
            set
            {
                _stato_Fisico = value;
                OnPropertyChanged(this.NameOf(p => p.stato_Fisico));
            }
        }
        private bool _stato_Fisico;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // A null, empty or whitespace-only descrizione fails. The note, numero_CAS and the
            // link lists are not checked.
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<prodotti_chimici_elenco_rischi> RischiAssociati { get; set; }
        public virtual ObservableCollection<prodotti_chimici_elenco_corsi> CorsiAssociati { get; set; }
        #endregion
    }
}
