using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace EVNODOR.Commons.ExtensionMethods
{
    public static class DALExtensionMethods
    {
        /// <summary>
        /// Only Added or Modified entries count as undoable. Null arguments give false.
        /// </summary>
        public static bool CanUndoEntity(DbContext db, object entity)
        {
            if (entity == null || db == null)
                return false;

            var entry = db.Entry(entity);
            if (entry.State == EntityState.Modified || entry.State == EntityState.Added)
                return true;
            return false;
        }

        public static void Undo(DbContext db, object entity)
        {
            if (entity == null || db == null)
                return;

            var entry = db.Entry(entity);

            switch (entry.State)
            {
                // Detaching drops the pending insert from the context.
                case EntityState.Added:
                    // Handle for added entity: Detach it from the context.
                    entry.State = EntityState.Detached;
                    break;
                case EntityState.Deleted:
                    // Handle for deleted entity: Call Reload() to  
                    // return entity to its original values from database.
                    entry.Reload();
                    break;
                case EntityState.Modified:
                    // Handle for modified entity: Mark as unchanged.
                    entry.State = EntityState.Unchanged;
                    break;
            }
        }

    }
}
