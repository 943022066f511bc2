/*
 * Checks that each of five ids gives a non-empty text from the shared Language instance.
 */
using Xunit;

namespace CommonLibrary.Tests
{
    public class LanguageTests
    {
        [Theory]
        [InlineData("IDS_CMS_ADD")]
        [InlineData("IDS_CMS_DELETE")]
        [InlineData("IDS_CMS_DELETE_ALL")]
        [InlineData("IDS_CMS_AREA_DELETE_ALL")]
        [InlineData("IDS_CMS_AREA_SETTING_MAX")]
        public void EachIdOfTheControlGivesItsText(string id)
        {
            Assert.False(string.IsNullOrEmpty(Language.GetInstance().GetText(id)));
        }
    }
}
