/*
 * Declares generic storage keyed by IdType: fetch one entity, save one entity and get an entity
 * back, or list them all.
 */
using System.Collections.Generic;

namespace CoreComponents.BoundaryInterfaces
{
    public interface IRepository<IdType, EntityType>
    {
        EntityType Get(IdType id);
        EntityType Save(EntityType entity);

        IEnumerable<EntityType> GetAll();
    }
}
