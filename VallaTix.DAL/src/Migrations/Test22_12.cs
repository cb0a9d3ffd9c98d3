namespace VallaTix.DAL.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class Test22_12 : DbMigration, global::System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        /// <summary>
        /// The resources
        /// </summary>
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(Test22_12));
        
        /// <summary>
        /// The id
        /// </summary>
        string global::System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "201512220722085_Test22_12"; }
        }
        
        /// <summary>
        /// The source
        /// </summary>
        string global::System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        /// <summary>
        /// The target
        /// </summary>
        string global::System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// Ups this instance.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.procedura", "PercorsoAllegato", c => c.String());
            AddColumn("dbo.procedura", "NomeAllegato", c => c.String());
        }
        
        /// <summary>
        /// Downs this instance.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.procedura", "NomeAllegato");
            DropColumn("dbo.procedura", "PercorsoAllegato");
        }
    }
}
