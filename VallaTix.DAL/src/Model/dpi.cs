/*
 * Entity Framework entity for a piece of personal protective equipment in the current
 * risk-evaluation document, with a description, an active flag and its course list. The two fields
 * call OnPropertyChanged on set through NameOf. IsValid requires a non-blank description.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using EVNODOR.WPFUtils.ExtensionMethods;


namespace VallaTix.DAL.Model
{
    /// <summary>
    /// Personal protective equipment (DPI) with its courses. New items start active.
    /// </summary>
    [Table("dpi")]
    public class dpi : EntityBaseClass
    {
        public dpi()
        {
            attivo = true;
            // Created here so a new item can take courses before it is saved; adds and removes
            // reach bound lists through ObservableCollection.
            CorsiAssociati = new ObservableCollection<dpi_elenco_corsi>();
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
        public bool attivo
        {
            get { return _attivo; }
            set
            {
                _attivo = value;
                OnPropertyChanged(this.NameOf(p => p.attivo));
            }
        }
        private bool _attivo;
        #endregion

        #region Metodi

        public bool IsValid()
        {
            // A null, empty or whitespace-only description fails with a single message and false.
            if (string.IsNullOrWhiteSpace(descrizione))
            {
                ShowExclamation("Inserire la descrizione");
                return false;
            }
            return true;
        }

        #endregion

        #region Navigazione
        public virtual ObservableCollection<dpi_elenco_corsi> CorsiAssociati { get; set; }
        #endregion
    }
}
