using PRITEVEL.ViewModel;
using Xunit;

namespace PRITEVEL.Tests
{
    public class RulesTests
    {
        [Theory]
        [InlineData("not the password")]
        [InlineData(null)]
        public void ServiceModeRefusesAWrongOrEmptyPassword(string password)
        {
            Assert.False(new ServiceModeVM { UserInputText = password }.passwordCorrect());
        }

        [Theory]
        [InlineData("pt-br", "pt-BR")]
        [InlineData("pt-pt", "pt-PT")]
        [InlineData("zh-tw", "zh-TW")]
        [InlineData("zh-hk", "zh-HK")]
        [InlineData("zh-sg", "zh-CN")]
        [InlineData("nn-no", "nb-NO")]
        [InlineData("ca-es", "ca-ES")]
        [InlineData("xx-yy", "en-US")]
        [InlineData("", "en-US")]
        public void LogLocaleNameHandlesItsSpecialCases(string uiCulture, string locale)
        {
            Assert.Equal(locale, BCLogging.getLocaleName(uiCulture));
        }
    }
}
