using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace VallaTix.DAL.Migrations
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.0-30225")]
    public sealed partial class RischiAttrezzature : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(RischiAttrezzature));
        
        string IMigrationMetadata.Id
        {
            get { return "201408220917395_RischiAttrezzature"; }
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
