using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
    
namespace VallaTix.DAL.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class RelazioniDocValutazioneRischio : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(RelazioniDocValutazioneRischio));
        
        string IMigrationMetadata.Id
        {
            get { return "201408271600353_RelazioniDocValutazioneRischio"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
