using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LocalizationTests : EngineTest
    {
        static Localization Awaken()
        {
            Localization localization = new GameObject("Localization").AddComponent<Localization>();
            localization.Awaken();
            return localization;
        }

        [Fact]
        public void KeysShowTheirEnglishTextAndOtherLanguagesFallBackToIt()
        {
            Localization localization = Awaken();
            string ok = Localization.Localize("BUTTON_ok");
            Assert.False(string.IsNullOrEmpty(ok));
            Assert.NotEqual("BUTTON_ok", ok);

            localization.ChangeNextLanguage();
            Assert.Equal(Language.eLanguage.German, localization.CurrentLanguageId);
            Assert.Equal(ok, Localization.Localize("BUTTON_ok"));
        }

        [Fact]
        public void LanguageCyclesBackToEnglishAndIsRemembered()
        {
            Localization localization = Awaken();
            localization.ChangeNextLanguage();
            Assert.Equal(Language.eLanguage.German, Awaken().CurrentLanguageId);

            for (int i = 1; i < System.Enum.GetValues(typeof(Language.eLanguage)).Length; i++)
                localization.ChangeNextLanguage();
            Assert.Equal(Language.eLanguage.English, localization.CurrentLanguageId);
        }
    }
}
