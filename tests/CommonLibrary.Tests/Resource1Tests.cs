/*
 * Checks that Resource1.img_disconnect loads as a bitmap with a non-zero size, and disposes it
 * afterwards.
 */
using CommonLibrary.Properties;
using Xunit;

namespace CommonLibrary.Tests
{
    public class Resource1Tests
    {
        [Fact]
        public void DisconnectImageLoadsAsBitmap()
        {
            using (System.Drawing.Bitmap image = Resource1.img_disconnect)
            {
                Assert.True(image.Width > 0 && image.Height > 0);
            }
        }
    }
}
