/*
 * Declares operations over data packages selected by DataPackageOrigin, optionally narrowed by
 * FileType. It covers two async add methods, existence checks, list lookups with and without a
 * file-type filter, GetEmpty variants with the same parameters, and an async DeleteAll.
 */
using Evvovik.Acquisition.Common.Defines;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvovik.Acquisition.Common.DataStorage
{
    public interface IDataPackages
    {
        Task AddAsync(DataPackage dataPackage);

        Task AddEntryAsync(DataPackage dataPackage);

        bool Contains(DataPackageOrigin origin);

        bool Contains(DataPackageOrigin origin, FileType fileType);

        IList<DataPackage> Get(DataPackageOrigin origin, FileType fileTypeFilter);

        IList<DataPackage> Get(DataPackageOrigin origin);

        IList<DataPackage> GetEmpty(DataPackageOrigin origin, FileType fileType);

        IList<DataPackage> GetEmpty(DataPackageOrigin origin);

        Task DeleteAll(DataPackageOrigin origin, FileType fileType);
    }
}
