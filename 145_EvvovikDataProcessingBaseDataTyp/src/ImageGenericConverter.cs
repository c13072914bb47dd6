using System;
using System.Linq;
using System.Reflection;

using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Converter class for generic images, converts data types from source to target image.<para />
    /// Data type changes only allowed as long as they are not converted back afterwards! IProjection and IDP infos are adjusted.
    /// </summary>
    public static class ImageGenericConverter
    {
        /// <summary>
        /// Converts the src data array to a new target type using value conversion per pixel (Out = (Tout) In). All generic meta data information is preserved.
        /// </summary>
        /// <typeparam name="Tin"></typeparam>
        /// <typeparam name="Tout"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        public static IImage<Tout> ConvertImage<Tin, Tout>(IImage<Tin> srcImage)
        {
            IImage<Tout> targetImage = ConvertImageShallow<Tin, Tout>(srcImage);

            if (targetImage == null)
            {
                return null;
            }

            if (typeof(Tin) == typeof(Tout))
            {
                targetImage.Allocate();
                Array.Copy(srcImage.Data, targetImage.Data, targetImage.Data.Length);
            }
            else
            {
                // convert array of images to array of target type
                Converter<Tin, Tout> convert = delegate(Tin input)
                {
                    // this will cause an exception if types are not convertible
                    return (Tout)Convert.ChangeType(input, typeof(Tout));
                };

                targetImage.Data = Array.ConvertAll<Tin, Tout>(srcImage.Data, convert);
            }
            return targetImage;
        }

        /// <summary>
        /// Does not preserve data in IImage<Tin> typed object. All Meta Data Info is preserved.
        /// </summary>
        /// <typeparam name="Tin"></typeparam>
        /// <typeparam name="Tout"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        public static IImage<Tout> ConvertImageShallow<Tin, Tout>(this IImage<Tin> srcImage)
        {
            if (srcImage == null)
            {
                return null;
            }

            var propertyBlackList = new string[] { "Data", "DataView" };
            Type srcType = srcImage.GetType();

            // The target is a new instance of the same generic class closed over Tout; that class
            // must have a public (int width, int height) constructor.
            IImage<Tout> target = (IImage<Tout>)srcType.GetGenericTypeDefinition().MakeGenericType(typeof(Tout)).GetConstructor(new Type[] { typeof(int), typeof(int) }).Invoke(new object[] { srcImage.Width, srcImage.Height });
            Type targetType = target.GetType();

            foreach (PropertyInfo srcPropInfo in srcType.GetProperties())
            {
                // Data is skipped so the pixel buffer is never shared between source and target.
                if (!srcPropInfo.CanRead || Array.IndexOf(propertyBlackList, srcPropInfo.Name) != -1)
                {
                    continue;
                }

                PropertyInfo targetPropInfo = targetType.GetProperty(srcPropInfo.Name);
                // targetPropInfo is not null-checked; the same generic definition makes every
                // source property exist on the target.
                if (!targetPropInfo.CanWrite)
                {
                    continue;
                }

                try
                {
                    targetPropInfo.SetValue(target, srcPropInfo.GetValue(srcImage));
                }
                catch (Exception)
                {
                    Tout value = (Tout)Convert.ChangeType(srcPropInfo.GetValue(srcImage), typeof(Tout));
                    targetPropInfo.SetValue(target, value);
                }
            }

            // Clean runs after the property copy, so whatever it resets is not restored from the
            // source.
            target.Clean();
            CopyMetaData(srcImage, target);
            return target;
        }

        /// <summary>
        /// Copies existing Meta Data Indexes. Existing ones are overwritten without any notice!
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        public static void CopyMetaData(this IDPDataObject src, IDPDataObject dest)
        {
            if (src == null || src.MetaDataIndices == null || dest == null)
            {
                return;
            }

            // Keys in dest that src lacks are left in place; matching keys are overwritten.
            foreach (var srcMetaEntry in src.MetaDataIndices)
            {
                dest.SetMetaDataIndex(srcMetaEntry.Key, srcMetaEntry.Value);
            }
        }
    }
}
