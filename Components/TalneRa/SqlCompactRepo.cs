/*
 * Implements ITalneRa as create, read, update and delete operations over four tables through
 * IxravikEntities: file types, files, embedded software and parameter information. Every method
 * opens its own context from the stored name or connection string and disposes it before
 * returning. No entity or change-tracking state survives between calls, so callers can invoke them
 * in any order. Entities never leave the class: reads map rows to FeuuData data objects with
 * ToDataObject, and writes map incoming data objects onto new or loaded entities with ToEntity.
 * Most writes are upserts keyed on the item's ID, and single-row lookups by ID turn the no-match
 * exception from First into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeuuData.API;
using FeuuData.DataObjects;

namespace TalneRa
{
    public class SqlCompactRepo : ITalneRa
    {
        /// <summary>
        /// Passed unchanged to every IxravikEntities built here, so it may be a "name=..."
        /// configuration entry or a full connection string.
        /// </summary>
        private readonly string nameOrConnectionString;

        public SqlCompactRepo(string nameOrConnectionString)
        {
            this.nameOrConnectionString = nameOrConnectionString;
        }

        #region FileType Functions

        /// <summary>
        /// First throws InvalidOperationException when no file type has this ID, so a missing ID
        /// reaches the caller as an exception; the method never returns false.
        /// </summary>
        public bool DeleteFileTypeByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.FileTypes.First(o => o.ID == id);
                db.FileTypes.Remove(query);
                db.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Upsert: if a row with item.ID exists, that loaded entity is handed to ToEntity and
        /// saved; otherwise a new entity is added. CreateFileType behaves the same way.
        /// </summary>
        public Guid UpdateFileTypeByID(FeuuData.DataObjects.FileType item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.FileTypes.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    // EF resolves every query.First() here to the same tracked instance. The
                    // values applied to it are what SaveChanges writes, and the later First call
                    // returns them unchanged.
                    item.ToEntity(query.First());
                    db.SaveChanges();
                    retguid = query.First().ID;
                }
                else
                {
                    var fileType = item.ToEntity();
                    db.FileTypes.Add(fileType);
                    db.SaveChanges();
                    // Returns the ID held by the added entity after the save, not item.ID read
                    // directly.
                    retguid = fileType.ID;
                }
            }

            return retguid;
        }

        /// <summary>
        /// Creates the file type and will overwrite if already exists
        /// </summary>
        public Guid CreateFileType(FeuuData.DataObjects.FileType item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Any sends one query and each later First sends another. Only the entity from the
                // first First is modified; the others come back as that same tracked object.
                var query = db.FileTypes.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    // Update existing record ... 

                    item.ToEntity(query.First());

                    db.SaveChanges();

                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var fileType = item.ToEntity();
                    db.FileTypes.Add(fileType);
                    db.SaveChanges();
                    retguid = fileType.ID;
                }
            }

            return retguid;
        }

        public FeuuData.DataObjects.FileType GetFileTypeByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // First throws InvalidOperationException on an empty result, and the catch turns a
                // missing ID into null.
                try
                {
                    var query = db.FileTypes.First(o => o.ID == id);
                    return query.ToDataObject();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }


        public List<FeuuData.DataObjects.FileType> GetFileTypes()
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // ToList loads every row first, so the sort by Type and the ToDataObject mapping
                // run in memory. LINQ to Entities cannot translate a call to a custom method such
                // as ToDataObject. An empty table yields an empty list.
                var query = db.FileTypes.ToList().OrderBy(o => o.Type).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }

        /// <summary>
        /// Update only: unlike UpdateFileTypeByID, a missing ID makes First throw
        /// InvalidOperationException instead of inserting a row.
        /// </summary>
        public Guid UpdateFileTypeByGuid(FeuuData.DataObjects.FileType item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.FileTypes.First(o => o.ID == item.ID);
                item.ToEntity(query);
                db.SaveChanges();
                retguid = query.ID;
                return retguid;
            }
        }

        /// <summary>
        /// Same upsert as CreateFileType, except that this method assigns no TimeStamp itself.
        /// </summary>
        public Guid InsertFileTypeWithTimeStampSet(FeuuData.DataObjects.FileType item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.FileTypes.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    // Update existing record ... 

                    item.ToEntity(query.First());

                    db.SaveChanges();

                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var fileType = item.ToEntity();
                    db.FileTypes.Add(fileType);
                    db.SaveChanges();
                    // Unlike CreateFileType, the new row's ID is read back by re-running the
                    // item.ID query after the save, not taken from the added entity.
                    retguid = query.First().ID;
                }
            }

            return retguid;
        }

        #endregion

        #region File Functions

        /// <summary>
        /// Update only: First throws InvalidOperationException when no file's Guid equals
        /// item.GUID. The data object's GUID is matched against the entity's Guid property.
        /// </summary>
        public Guid UpdateFileDataByGuid(FeuuData.DataObjects.FileData item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.FileDatas.First(o => o.Guid == item.GUID);
                item.ToEntity(query);
                db.SaveChanges();
                retguid = query.Guid;
                return retguid;
            }
        }

        /// <summary>
        /// Upsert on item.GUID with the same steps as UpdateFileByID; no TimeStamp is assigned
        /// here.
        /// </summary>
        public Guid InsertFileDataWithTimeStampSet(FeuuData.DataObjects.FileData item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.FileDatas.Where(o => o.Guid == item.GUID);

                if (query.Any())
                {
                    item.ToEntity(query.First());
                    db.SaveChanges();
                    retguid = query.First().Guid;
                }
                else
                {
                    // Create new record .... 

                    var fileType = item.ToEntity();
                    db.FileDatas.Add(fileType);
                    db.SaveChanges();
                    retguid = fileType.Guid;
                }
            }

            return retguid;
        }

        public bool DeleteFileByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.FileDatas.Where(o => o.Guid == id);

                // With no match the loop does nothing, SaveChanges writes nothing and true is
                // still returned. DeleteFileTypeByID throws in the same case.
                foreach (var file in query)
                {
                    // Remove only marks the entity Deleted in the context, so the enumeration
                    // carries on; the delete reaches the database at SaveChanges.
                    db.FileDatas.Remove(file);
                }


                db.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Same upsert as InsertFileDataWithTimeStampSet.
        /// </summary>
        public Guid UpdateFileByID(FeuuData.DataObjects.FileData item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.FileDatas.Where(o => o.Guid == item.GUID);


                if (query.Any())
                {
                    item.ToEntity(query.First());
                    db.SaveChanges();
                    retguid = query.First().Guid;
                }
                else
                {
                    // Create new record .... 

                    var fileType = item.ToEntity();
                    db.FileDatas.Add(fileType);
                    db.SaveChanges();
                    retguid = fileType.Guid;
                }
            }

            return retguid;
        }


        public Guid CreateFile(FeuuData.DataObjects.FileData item)
        {
            Guid retguid;
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                // An empty GUID is replaced on the caller's own item. For example, an item passed
                // in with Guid.Empty leaves with the same fresh Guid both as the return value and
                // in item.GUID. A non-empty GUID is kept as given.
                switch (item.GUID == Guid.Empty)
                {
                    case true:
                        item.GUID = Guid.NewGuid();
                        break;
                }

                // Always adds: there is no existence check, so a GUID that is already stored is
                // sent to SaveChanges as another insert.
                var newFile = item.ToEntity();
                db.FileDatas.Add(newFile);
                db.SaveChanges();
                retguid = newFile.Guid;
            }
            return retguid;
        }

        public FeuuData.DataObjects.FileData GetFileByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Returns null when no file has this Guid, as GetFileTypeByID does.
                try
                {
                    var query = db.FileDatas.First(o => o.Guid == id);
                    return query.ToDataObject();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }


        public List<FeuuData.DataObjects.FileData> GetFiles()
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Every file is loaded with its Data bytes, then sorted by FileName and mapped in
                // memory.
                var query = db.FileDatas.ToList().OrderBy(o => o.FileName).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }

        public List<FeuuData.DataObjects.FileData> GetFilesByFileType(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // The FileTypeID filter becomes part of the SQL because it comes before ToList.
                // Sorting by FileName and mapping then run in memory on the matches only.
                var query = db.FileDatas.Where(o => o.FileTypeID == id).ToList().OrderBy(o => o.FileName).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }


        public List<FeuuData.DataObjects.FileData> GetFilesWithOutData()
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                // Data objects are built by hand, so Data stays unset in the results. The ToList
                // before the projection still loads full entities, byte arrays included, from the
                // database.
                var query = db.FileDatas.ToList().OrderBy(o => o.FileName).Select(
                    o => new FeuuData.DataObjects.FileData()
                    {
                        GUID = o.Guid,
                        FileTypeGuid = o.FileTypeID,
                        FileName = o.FileName,
                        CheckSum = o.Checksum,
                        TimeStamp = o.TimeStamp
                    }).ToList();

                return query;
            }
        }

        #endregion

        #region DNumberList Functions
        public List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareByDNumberID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                // Filters on DNumberID in SQL, then sorts by Name in memory. Returns an empty list
                // when nothing matches.
                var query = db.EmbeddedSoftwares.Where(o => o.DNumberID == id).ToList().OrderBy(o => o.Name).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }

        /// <summary>
        /// Like DeleteFileByID: removes whatever matches and returns true even when nothing did.
        /// </summary>
        public bool DeletenEXTEmbeddedSoftwareByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.EmbeddedSoftwares.Where(o => o.ID == id);

                foreach (var file in query)
                {
                    db.EmbeddedSoftwares.Remove(file);
                }

                db.SaveChanges();
            }
            return true;
        }

        public Guid UpdatenEXTEmbeddedSoftwareByID(nEXTEmbeddedSoftware item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.EmbeddedSoftwares.Where(o => o.ID == item.ID);


                if (query.Any())
                {
                    item.ToEntity(query.First());
                    // TimeStamp is overwritten with UTC now after ToEntity, so any value the item
                    // carried is replaced. The later First still sees it because it returns the
                    // same tracked entity.
                    query.First().TimeStamp = DateTime.UtcNow;
                    db.SaveChanges();
                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    // New rows get the same UTC stamp before Add.
                    newfileType.TimeStamp = DateTime.UtcNow;
                    db.EmbeddedSoftwares.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }

        /// <summary>
        /// Identical to UpdatenEXTEmbeddedSoftwareByID, including the UTC stamp on both branches.
        /// </summary>
        public Guid CreatenEXTEmbeddedSoftware(nEXTEmbeddedSoftware item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.EmbeddedSoftwares.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    item.ToEntity(query.First());
                    query.First().TimeStamp = DateTime.UtcNow;

                    db.SaveChanges();

                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    newfileType.TimeStamp = DateTime.UtcNow;
                    db.EmbeddedSoftwares.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }

        public nEXTEmbeddedSoftware GetnEXTEmbeddedSoftwareByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Returns null when no record has this ID.
                try
                {
                    var query = db.EmbeddedSoftwares.First(o => o.ID == id);
                    return query.ToDataObject();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        public List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareList()
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Sorted in memory by FirmwareName, whereas the DNumberID lookup sorts by Name.
                var query = db.EmbeddedSoftwares.ToList().OrderBy(o => o.FirmwareName).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }

        /// <summary>
        /// Upsert that, unlike CreatenEXTEmbeddedSoftware, does not overwrite TimeStamp with the
        /// current UTC time on either branch.
        /// </summary>
        public Guid InsertnEXTEmbeddedSoftwareWithTimeStampSet(nEXTEmbeddedSoftware item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.EmbeddedSoftwares.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    item.ToEntity(query.First());
                    db.SaveChanges();
                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    db.EmbeddedSoftwares.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }
        #endregion

        #region nEXTParameterInformations

        /// <summary>
        /// Like the other deletes by query: removes any match and returns true even when none
        /// existed.
        /// </summary>
        public bool DeletenEXTParameterInformationByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.ParameterInformations.Where(o => o.ID == id);

                foreach (var file in query)
                {
                    db.ParameterInformations.Remove(file);
                }

                db.SaveChanges();
            }
            return true;
        }

        public Guid UpdatenEXTParameterInformationByID(nEXTParameterInformation item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.ParameterInformations.Where(o => o.ID == item.ID);


                if (query.Any())
                {
                    item.ToEntity(query.First());
                    // TimeStamp is replaced with UTC now on the tracked entity that SaveChanges
                    // writes.
                    query.First().TimeStamp = DateTime.UtcNow;
                    db.SaveChanges();
                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    // New rows are stamped the same way before Add.
                    newfileType.TimeStamp = DateTime.UtcNow;
                    db.ParameterInformations.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }

        /// <summary>
        /// Same steps as UpdatenEXTParameterInformationByID, UTC stamp included.
        /// </summary>
        public Guid CreatenEXTParameterInformation(nEXTParameterInformation item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))
            {
                var query = db.ParameterInformations.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    item.ToEntity(query.First());
                    query.First().TimeStamp = DateTime.UtcNow;

                    db.SaveChanges();

                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    newfileType.TimeStamp = DateTime.UtcNow;
                    db.ParameterInformations.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }

        public nEXTParameterInformation GetnEXTParameterInformationByID(Guid id)
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Returns null when no record has this ID.
                try
                {
                    var query = db.ParameterInformations.First(o => o.ID == id);
                    return query.ToDataObject();
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        public List<nEXTParameterInformation> GetnEXTParameterInformationList()
        {
            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                // Loaded whole, then sorted in memory by ParameterSetName.
                var query = db.ParameterInformations.ToList().OrderBy(o => o.ParameterSetName).Select(o => o.ToDataObject()).ToList();
                return query;
            }
        }

        /// <summary>
        /// Upsert that leaves TimeStamp untouched, unlike CreatenEXTParameterInformation, which
        /// stamps it with UTC now.
        /// </summary>
        public Guid InsertnEXTParameterInformationWithTimeStampSet(nEXTParameterInformation item)
        {
            Guid retguid;

            using (var db = new IxravikEntities(this.nameOrConnectionString))

            {
                var query = db.ParameterInformations.Where(o => o.ID == item.ID);

                if (query.Any())
                {
                    item.ToEntity(query.First());
                    db.SaveChanges();
                    retguid = query.First().ID;
                }
                else
                {
                    // Create new record .... 

                    var newfileType = item.ToEntity();
                    db.ParameterInformations.Add(newfileType);
                    db.SaveChanges();
                    retguid = newfileType.ID;
                }
            }

            return retguid;
        }

        #endregion
    }
}
