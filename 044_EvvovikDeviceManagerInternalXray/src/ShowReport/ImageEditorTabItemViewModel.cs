/*
 * Tab content that shows quality-check images. Navigation supplies a title, the main media and
 * optionally a comparison media, and the view model decodes their bytes into frozen WPF bitmaps
 * plus a small preview. Comparison mode is on exactly when comparison media is passed, and the
 * rotation controls appear only for two hardware set types.
 */
using Evvovik.DeviceManager.API.Internal.Regions;
using Evvovik.DeviceManager.API.Internal.Xray;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Evvovik.DeviceManager.Internal.XrayModule.ShowReport
{
    public class ImageEditorTabItemViewModel : BindableBase, INavigationAware, IKeepAlive, IViewHostedInTabControlAware
    {
        private bool _isVerticalOrientation;
        private string _title;

        private ImageSource _previewImage;

        private BitmapSource _comparisonImage;
        private BitmapSource _actualImage;
        private bool _isComparisonMode;

        private bool _showRotationControls;
        public BitmapSource ComparisonImage
        {
            get => _comparisonImage;
            set => SetProperty(ref _comparisonImage, value);
        }

        public BitmapSource ActualImage
        {
            get => _actualImage;
            set => SetProperty(ref _actualImage, value);
        }

        public bool KeepAlive => true;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ImageSource PreviewImage
        {
            get => _previewImage;
            set => SetProperty(ref _previewImage, value);
        }

        public bool IsVerticalOrientation
        {
            get => _isVerticalOrientation;
            set => SetProperty(ref _isVerticalOrientation, value);
        }

        public bool IsComparisonMode
        {
            get => _isComparisonMode;
            set => SetProperty(ref _isComparisonMode, value);
        }

        public bool ShowRotationControls
        {
            get => _showRotationControls;
            set => SetProperty(ref _showRotationControls, value);
        }
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            Title = parameters.GetValue<string>("Title");

            var comparisonMedia = parameters.GetValue<QualityCheckMedia>("ComparisonMedia");
            var media = parameters.GetValue<QualityCheckMedia>("Media");

            // Missing comparison media switches the view to single-image mode.
            IsComparisonMode = comparisonMedia != null;
            ShowRotationControls = media.HardwareSetType is HardwareSetType.PhantomHolder_Pan_Trig || media.HardwareSetType is HardwareSetType.Phantom_FH;

            if (IsComparisonMode)
            {
                ComparisonImage = ConvertToBitmapSource(comparisonMedia);
                ActualImage = ConvertToBitmapSource(media);
                // In both modes the preview is decoded from the main media, never from the
                // comparison media.
                PreviewImage = ConvertToBitmapSource(media, true);
            }
            else
            {
                ActualImage = ConvertToBitmapSource(media);
                PreviewImage = ConvertToBitmapSource(media, true);
            }

            if (ActualImage != null)
            {
                // The flag is set when width is greater than height; for example, a 1200 by 800
                // image gives true and a square image gives false.
                IsVerticalOrientation = ActualImage.Width > ActualImage.Height;
            }
        }

        public void OnNavigatedFrom()
        {
        }

        public static BitmapSource ConvertToBitmapSource(QualityCheckMedia qualityCheckMedia, bool createThumbnail = false)
        {
            if (qualityCheckMedia is null)
            {
                throw new ArgumentNullException(nameof(qualityCheckMedia));
            }

            // The stream is disposed on return, but OnLoad caching makes EndInit read all the
            // bytes first, so the bitmap stays usable afterwards.
            using var ms = new MemoryStream(qualityCheckMedia.Bytes);
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            // Keeps the pixel format of the encoded image instead of letting WPF choose one.
            bitmapImage.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            if (createThumbnail)
            {
                // Setting only the height lets WPF scale the width to keep the aspect ratio, so a
                // 1200 by 800 image decodes to 120 by 80.
                bitmapImage.DecodePixelHeight = 80;
            }
            bitmapImage.EndInit();
            // Freezing makes the bitmap read-only and usable from other threads.
            bitmapImage.Freeze();
            return bitmapImage;
        }
    }
}
