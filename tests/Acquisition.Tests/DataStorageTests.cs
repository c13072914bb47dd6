/*
 * Each test gets its own empty folder under the temp directory, because xUnit builds a new
 * instance per fact: the constructor creates the folder and Dispose deletes it with all contents.
 * Most facts write through one DataContainer or writer and then read through a second
 * DataContainer on the same folder. What they check is what was stored on disk, not what one
 * object holds in memory. The cases are a file-list and order round trip, deletion by file type,
 * replacing a longer file, deletion with the unknown type, a missing metadata key, and a relative
 * path that climbs out of the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.DataStorage.FileSystem;
using Evvovik.Acquisition.Common.DataStorage.Utils;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.Utils;
using DataContainer = Evvovik.Acquisition.Common.DataStorage.DataContainer;
using Xunit;

namespace Acquisition.Tests
{
    public class DataStorageTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so no two instances share a folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "acqtests_" + Guid.NewGuid().ToString("N"));

        public DataStorageTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public async Task DataContainer_ReadsBackOrderAndPackagesWrittenByWriters()
        {
            // The session folder name starts with hexadecimal FF. The assertion below expects
            // SessionId 255 for the package found here, which is that prefix read as a number.
            var sessionFolder = Path.Combine(_dir, "00000000000000FF_raw");
            Directory.CreateDirectory(sessionFolder);
            File.WriteAllBytes(Path.Combine(sessionFolder, "img.raw"), new byte[] { 1, 2, 3 });
            var package = new DataPackage
            {
                Src = "device",
                Dest = Path.Combine(sessionFolder, "img.raw"),
                Sender = "test",
                FileName = "img.raw",
                FileType = FileType.FILE_TYPE_RAWIMAGEDATA
            };
            // The package is registered in the NetApi file list in the container root. The Get
            // call with DataPackageOrigin.NetApi must find it there, together with the three bytes
            // written just above.
            FileListWriter.AddFileEntry(_dir, "FileList_NetApi.xml", package);

            var order = new AcqSrvOrder { Type = OrderType.StandardExposure };
            var parameters = new AcquisitionOrderParams { Reason = "caries" };
            parameters.Patient.PatientId = "P-7";
            parameters.Patient.LastName = "Doe";
            order.OrderParameters = parameters;
            var container = new DataContainer(_dir);
            new OrderWriter(container).Write(order);

            // A second container is opened on the same folder, so the package and the order have
            // to come back from disk.
            var reopened = new DataContainer(_dir);
            var packages = reopened.DataPackages.Get(DataPackageOrigin.NetApi, FileType.FILE_TYPE_RAWIMAGEDATA);
            Assert.Single(packages);
            Assert.Equal(new byte[] { 1, 2, 3 }, packages[0].Data);
            Assert.Equal(255, packages[0].SessionId);

            var read = await new OrderReader(reopened).Read();
            Assert.Equal(OrderType.StandardExposure, read.Type);
            var readParams = Assert.IsType<AcquisitionOrderParams>(read.OrderParameters);
            Assert.Equal("caries", readParams.Reason);
            Assert.Equal("P-7", readParams.Patient.PatientId);
            // The patient id survives the round trip but the last name comes back null. Meanwhile
            // the caller's original object still holds "Doe", so writing did not clear it.
            Assert.Null(readParams.Patient.LastName);
            Assert.Equal("Doe", parameters.Patient.LastName);
        }

        [Fact]
        public async Task DataPackages_DeleteAll_KeepsIndexReadable()
        {
            var container = new DataContainer(_dir);
            await container.DataPackages.AddAsync(new DataPackage { Origin = DataPackageOrigin.NetApi, FileName = "a.raw", FileType = FileType.FILE_TYPE_RAWIMAGEDATA, Data = new byte[] { 1 } });
            await container.DataPackages.AddAsync(new DataPackage { Origin = DataPackageOrigin.NetApi, FileName = "b.raw", FileType = FileType.FILE_TYPE_CALIBDATA, Data = new byte[] { 2 } });

            // Only the calibration package is deleted. A fresh container must still parse the
            // index and list a.raw alone.
            await container.DataPackages.DeleteAll(DataPackageOrigin.NetApi, FileType.FILE_TYPE_CALIBDATA);

            var packages = new DataContainer(_dir).DataPackages.Get(DataPackageOrigin.NetApi);
            Assert.Equal("a.raw", Assert.Single(packages).FileName);
        }

        [Fact]
        public async Task DataPackages_AddOverLongerFile_ReadsOnlyNewData()
        {
            var sessionFolder = Path.Combine(_dir, "00000000000000FF_raw");
            Directory.CreateDirectory(sessionFolder);
            // Four bytes already sit where session 255's a.raw is stored. If the one-byte write
            // overwrote the file in place without truncating it, a read would give 1, 9, 9, 9
            // instead of just 1.
            File.WriteAllBytes(Path.Combine(sessionFolder, "a.raw"), new byte[] { 9, 9, 9, 9 });
            var container = new DataContainer(_dir);

            await container.DataPackages.AddAsync(new DataPackage { Origin = DataPackageOrigin.NetApi, SessionId = 255, FileName = "a.raw", FileType = FileType.FILE_TYPE_RAWIMAGEDATA, Data = new byte[] { 1 } });

            Assert.Equal(new byte[] { 1 }, Assert.Single(container.DataPackages.Get(DataPackageOrigin.NetApi)).Data);
        }

        [Fact]
        public async Task DataPackages_DeleteAllUnknown_EmptiesIndex()
        {
            var container = new DataContainer(_dir);
            await container.DataPackages.AddAsync(new DataPackage { Origin = DataPackageOrigin.NetApi, FileName = "a.raw", FileType = FileType.FILE_TYPE_RAWIMAGEDATA, Data = new byte[] { 1 } });

            // Passing FILE_TYPE_UNKNOWN must remove every NetApi package whatever its type, since
            // a.raw is raw image data and yet the index must come back empty.
            await container.DataPackages.DeleteAll(DataPackageOrigin.NetApi, FileType.FILE_TYPE_UNKNOWN);

            Assert.Empty(new DataContainer(_dir).DataPackages.Get(DataPackageOrigin.NetApi));
        }

        [Fact]
        public async Task Metadata_MissingKey_ThrowsKeyNotFound()
        {
            var container = new DataContainer(_dir);
            // A missing key must throw KeyNotFoundException rather than return a default value.
            await Assert.ThrowsAsync<KeyNotFoundException>(() => container.Metadata.GetAsync<byte[]>("absent"));
        }

        [Fact]
        public void PhysicalFileProvider_PathLeavingRoot_IsRejected()
        {
            var provider = new PhysicalFileProvider(_dir);
            // The path sub/.. leads back to the root, and the second .. leaves it, so the provider
            // must refuse with InvalidPathException.
            Assert.Throws<InvalidPathException>(() => provider.GetFileInfo("sub/../../outside.xml"));
        }
    }
}
