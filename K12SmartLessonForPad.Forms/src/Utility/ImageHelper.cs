using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Utility
{
    public static class ImageHelper
    {
        /// <summary>
        /// Writes the image to the stream as a JPEG of the given quality (0 to 100).
        /// </summary>
        public static void Compress(Image image, Stream stream, int quality)
        {
            var codec = ImageCodecInfo.GetImageEncoders().First(p => p.FormatID == ImageFormat.Jpeg.Guid);
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                image.Save(stream, codec, parameters);
            }
        }
    }
}
