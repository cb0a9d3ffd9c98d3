/*
 * Entity Framework 6 migration settings for TELLEZAModel.
 */
namespace VallaTix.DAL.Migrations
{
    using VallaTix.DAL.Model;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<TELLEZAModel>
    {
        public Configuration()
        {
            // With this false, schema changes apply only through explicit migration classes.
            AutomaticMigrationsEnabled = false;
        }

        /// <summary>
        /// The body is empty, so running migrations inserts no data.
        /// </summary>
        protected override void Seed(TELLEZAModel context)
        {
        }
    }
}
