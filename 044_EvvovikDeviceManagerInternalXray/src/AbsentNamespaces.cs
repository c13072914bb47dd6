// Namespaces that files of this module import but that hold none of the types they use.
namespace Evvovik.DeviceManager.API.V1.Xray.Events { }
namespace Evvovik.DeviceManager.Common.Tools.Helper { }
namespace Evvovik.DeviceManager.Internal.API.V1.Xray.Reporting { }
namespace Evvovik.DeviceManager.Internal.XrayModule.DataSourceModelCreator { }
namespace Evvovik.DeviceManager.Internal.XrayServicesModule.Velnolin { }
