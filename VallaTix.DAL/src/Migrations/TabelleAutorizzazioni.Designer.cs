#pragma warning disable 1591

namespace VallaTix.DAL.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class TabelleAutorizzazioni : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(TabelleAutorizzazioni));
        
        string IMigrationMetadata.Id
        {
            get { return "201510211423492_TabelleAutorizzazioni"; }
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
