/*
 * Entity Framework 6 context that exposes one DbSet per entity and link entity, grouped by subject
 * in regions; EF fills each public DbSet property when the context is built and adds its type to
 * the model. The string constructor targets a given connection, and the parameterless one lets
 * DbContext pick the database by convention. OnModelCreating drops the one-to-many cascade delete
 * convention before the model is built, which shapes how deletes of referenced rows behave for
 * every relationship here.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using VallaTix.DAL.Model;

namespace VallaTix.DAL.Model
{
    public class TELLEZAModel : DbContext
    {
        /// <summary>
        /// DbContext's own default constructor derives the connection from this context's type
        /// name; EF tooling such as migrations can create the context through it.
        /// </summary>
        public TELLEZAModel()
        {


        }

        #region Overrides


        /// <summary>
        /// connString is passed to DbContext as either a connection-string name or a full
        /// connection string.
        /// </summary>
        public TELLEZAModel(string connString)
            : base(connString)
        {
            // True is already the EF default; DetectChanges then runs on SaveChanges, Add, Find
            // and similar calls, so plain edits to tracked entities are saved without manual
            // notification.
            Configuration.AutoDetectChangesEnabled = true;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            // Without this convention, required one-to-many links get no cascade delete: deleting
            // a DocumentoValutazioneRischio still referenced by a mansioni row through its int
            // FK_DocumentoValutazioneRischio makes the database reject the delete instead of
            // removing that mansioni row.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            base.OnModelCreating(modelBuilder);
        }

        #endregion

        #region Adm

        /// <summary>
        /// Queries go through these property names, not the entity type names; for example,
        /// adm_Utente rows are read from Utenti.
        /// </summary>
        public DbSet<adm_ModuliApplicativi> ModuliApplicativi { get; set; }
        public DbSet<adm_FeatureApplicative> FeatureApplicative { get; set; }
        public DbSet<adm_GruppoFunzionale> GruppiFunzionali { get; set; }
        public DbSet<adm_GruppoFunzionaleFunzioanlita> FunzionalitaGruppiFunzionali { get; set; }
        public DbSet<adm_GruppoFunzionaleUtenti> UtentiGruppiFunzionali { get; set; }
        public DbSet<adm_Utente> Utenti { get; set; }

        #endregion

        #region Dipendenti

        public DbSet<titoli_studio> TitoliDiStudio { get; set; }
        public DbSet<siti> Siti { get; set; }
        public DbSet<competenze> Competenze { get; set; }
        public DbSet<qualifiche> Qualifiche { get; set; }
        public DbSet<dipendenti> Dipendenti { get; set; }
        public DbSet<dipendenti_elenco_competenze> CompetenzeDipendenti { get; set; }

        #endregion

        #region Incarichi e mansioni

        public DbSet<mansioni> Mansioni { get; set; }
        public DbSet<mansioni_elenco_competenze> MansioniCompetenze { get; set; }
        public DbSet<mansioni_elenco_attivita> MansioneAttivita { get; set; }
        public DbSet<mansioni_elenco_rischi> MansioniRischi { get; set; }
        public DbSet<mansioni_elenco_incarichi> MansioniIncarichi { get; set; }

        public DbSet<incarichi> Incarichi { get; set; }
        public DbSet<incarichi_elenco_competenze> IncarichiCompetenze { get; set; }
        public DbSet<incarichi_elenco_corsi> IncarichiCorsi { get; set; }

        /// <summary>
        /// Rows of assegnazione_mansione and assegnazione_incarico are reached as
        /// MansioniDipendenti and IncarichiDipendenti.
        /// </summary>
        public DbSet<assegnazione_mansione> MansioniDipendenti { get; set; }
        public DbSet<assegnazione_incarico> IncarichiDipendenti { get; set; }
        #endregion

        #region Corsi
        public DbSet<tipi_corso> TipiCorso { get; set; }
        public DbSet<docenti> Docenti { get; set; }
        public DbSet<corsi> Corsi { get; set; }
        public DbSet<argomenti_corsi> ArgomentiCorsi { get; set; }
        public DbSet<programmazione_corsi> ProgrammazioneCorsi { get; set; }
        public DbSet<allegati_corsi> AllegatiCorsi { get; set; }
        
        #endregion
        
        #region Attività

        /// <summary>
        /// Luoghi maps luoghi_visite_mediche_esami; the luoghi_lavoro table is the separate
        /// LuoghiLavoro set below.
        /// </summary>
        public DbSet<luoghi_visite_mediche_esami> Luoghi { get; set; }
        public DbSet<attrezzature> Attrezzature { get; set; }
        public DbSet<mezzi> Mezzi { get; set; }
        public DbSet<luoghi_lavoro> LuoghiLavoro { get; set; }
        public DbSet<attivita> Attivita { get; set; }
        public DbSet<attivita_elenco_attrezzature> AttrezzatureAttivita { get; set; }
        public DbSet<attivita_elenco_competenze> CompetenzeAttivita { get; set; }
        public DbSet<attivita_elenco_corsi> CorsiAttivita { get; set; }
        public DbSet<attivita_elenco_argomenti> ArgomentiAttivita { get; set; }
        public DbSet<attivita_elenco_luoghi> LuoghiAttivita { get; set; }
        public DbSet<attivita_elenco_mezzi> MezziAttivita { get; set; }
        public DbSet<attivita_elenco_procedure> ProceduraAttivita { get; set; }
        #endregion
        
        #region Rischi
        public DbSet<danno_rischio> DannoRischio { get; set; }
        public DbSet<probabilita_rischio> ProbabilitaRischio { get; set; }
        public DbSet<gradi_rischio> GradiRischio { get; set; }
        public DbSet<rischi> Rischi { get; set; }
        public DbSet<attivita_elenco_rischi> RischiAttivita { get; set; }
        public DbSet<procedura> Procedure { get; set; }
        public DbSet<dpi> Dpi { get; set; }
        public DbSet<sorveglianza_sanitaria> SorveglianzaSanitaria { get; set; }
        public DbSet<rischi_elenco_corsi> RischiElencoCorsi { get; set; }
        public DbSet<rischi_elenco_dpi> RischiElencoDPI { get; set; }
        public DbSet<rischi_elenco_sorveglianza_sanitaria> RischiElencoSorveglianzaSanitaria { get; set; }
        
        #endregion
        #region Sorveglianza Sanitaria

        public DbSet<esame> Esami { get; set; }
        public DbSet<visite_mediche> VisiteMediche { get; set; }
        public DbSet<sorveglianza_sanitaria_elenco_esami> SorveglianzaSanitariaElencoEsami { get; set; }
        public DbSet<sorveglianza_sanitaria_elenco_visite> SorveglianzaSanitariaElencoVisite { get; set; }
        #endregion
        #region Prodotti Chimici

        public DbSet<prodotti_chimici> ProdottiChimici { get; set; }
        public DbSet<prodotti_chimici_elenco_rischi> ProdottiChimiciElencoRischi { get; set; }

        /// <summary>
        /// Although they sit in this region, these and the following corsi sets hold the rischi and
        /// corsi lists of luoghi_lavoro, mezzi and attrezzature as well as those of
        /// prodotti_chimici.
        /// </summary>
        public DbSet<luoghi_lavoro_elenco_rischi> LuoghiLavoroElencoRischi { get; set; }
        public DbSet<mezzi_elenco_rischi> MezziElencoRischi { get; set; }
        public DbSet<attrezzature_elenco_rischi> AttrezzatureElencoRischi { get; set; }

        public DbSet<prodotti_chimici_elenco_corsi> ProdottiChimiciElencoCorsi { get; set; }
        public DbSet<luoghi_lavoro_elenco_corsi> LuoghiLavoroElencoCorsi { get; set; }
        public DbSet<mezzi_elenco_corsi> MezziElencoCorsi { get; set; }
        public DbSet<attrezzature_elenco_corsi> AttrezzatureElencoCorsi { get; set; }

        public DbSet<attivita_elenco_prodotti_chimici> AttivitaElencoProdottiChimici { get; set; }
        
        #endregion

        #region Corsi
        /// <summary>
        /// A second region named Corsi; regions only group source text, so these sets are ordinary
        /// members of the same context.
        /// </summary>
        public DbSet<mansioni_elenco_corsi> MansioniElencoCorsi { get; set; }
        public DbSet<mansioni_elenco_argomenti> MansioniElencoArgomenti { get; set; }
        public DbSet<dpi_elenco_corsi> DPIElencoCorsi { get; set; }
        #endregion


        #region Eventi Formazione
        /// <summary>
        /// Link entities such as evento_formazione_elenco_docenti carry one int key per parent,
        /// here evento and docente.
        /// </summary>
        public DbSet<evento_formazione> EventiFormazione { get; set; }
        public DbSet<evento_formazione_elenco_allegati> AllegatiEventiFormazione { get; set; }
        public DbSet<evento_formazione_elenco_corsi> CorsiEventiFormazione { get; set; }
        public DbSet<evento_formazione_elenco_dipendenti> DipendentiEventiFormazione { get; set; }
        public DbSet<evento_formazione_elenco_docenti> DocentiEventiFormazione { get; set; }
        public DbSet<evento_formazione_elenco_argomenti> ArgomentiEventiFormazione { get; set; }
        #endregion

        #region Documento Valutazione Rischi
        /// <summary>
        /// mansioni and incarichi reference rows of this set through
        /// FK_DocumentoValutazioneRischio, which their constructors take from ModelGlobals.
        /// </summary>
        public DbSet<DocumentoValutazioneRischio> DocumentoValutazioneRischio { get; set; }

        #endregion

    }
}
