using OCTech.AppCore.CarScreen;
using OCTech.Utilities;
using OCTech.Utilities.Services;
using OCTech.Utilities.FileSystem;
using OCTech.AppCore.Services;
using OCTech.AppCore.Data;
using OCTech.AppCore.UI;
using OCTech.Utilities.Logging;

#if ANDROID
using Android;
#endif

namespace OBDFusion.Services
{

    public sealed class CarScreenService : BaseCarScreenService
    {
        readonly IDeviceInformationService deviceInformationService;
        readonly IPIDMonitor pidMonitor;
        readonly IFilePathService filePathService;

        public override string Name
        {
            get;
        }

        public override int MaxNumberOfScreens
        {
            get;
        }

        public override bool IsSupported
        {

            get;
        }
    }
}
