using System;
using Cute;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start job: the settings the boot and the sign-up rest on. (The boot-to-title run in the
    /// player loop needs Cute.Toolbox and GameMgr in the build; see the README's left-out list.)
    /// </summary>
    [Collection("PlayerPrefs")]
    public class StartTests
    {
        private static void WithServerSetting(string env, string pref, Action check)
        {
            string oldEnv = Environment.GetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL);
            try
            {
                Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, env);
                if (pref == null)
                {
                    PlayerPrefs.DeleteKey(CustomPreference.PREF_APPLICATION_SERVER_URL);
                }
                else
                {
                    PlayerPrefs.SetString(CustomPreference.PREF_APPLICATION_SERVER_URL, pref);
                }
                check();
            }
            finally
            {
                Environment.SetEnvironmentVariable(CustomPreference.ENV_APPLICATION_SERVER_URL, oldEnv);
                PlayerPrefs.DeleteKey(CustomPreference.PREF_APPLICATION_SERVER_URL);
            }
        }

        [Fact]
        public void ApplicationServerUrl_DefaultsToLoopback_NotTheAddressTheCodeSets()
        {
            WithServerSetting(null, null, () =>
            {
                CustomPreference.SetApplicationServerURL("api.game.example/game/");
                Assert.Equal("http://127.0.0.1:8080/", CustomPreference.GetApplicationServerURL());
            });
        }

        [Fact]
        public void ApplicationServerUrl_EnvironmentWinsOverPlayerPrefs()
        {
            WithServerSetting("http://127.0.0.1:9123", "http://127.0.0.1:9999/", () =>
                Assert.Equal("http://127.0.0.1:9123/", CustomPreference.GetApplicationServerURL()));
            WithServerSetting(null, "http://127.0.0.1:9999/api/", () =>
                Assert.Equal("http://127.0.0.1:9999/api/", CustomPreference.GetApplicationServerURL()));
        }

        [Fact]
        public void DeckBuilderAndNodeUrls_FollowTheServerSetting()
        {
            WithServerSetting("http://127.0.0.1:9123/", null, () =>
            {
                Assert.Equal("http://127.0.0.1:9123/deck_builder/", CustomPreference.GetDeckBuilderServerURL());
                CustomPreference.SetOptionalNodeSceme();
                CustomPreference.SetNodeServerURL("127.0.0.1:3000");
                Assert.Equal("ws://127.0.0.1:3000", CustomPreference.GetNodeServerURL());
                CustomPreference.SetNodeServerURL("");
            });
        }

        [Fact]
        public void SystemLanguage_MapsToGameLanguageAndFont()
        {
            Assert.Equal("Jpn", Global.GetLanguageType("Japanese"));
            Assert.Equal("Chs", Global.GetLanguageType("Chinese"));
            Assert.Null(Global.GetLanguageType("Klingon"));
            Assert.False(Global.IsSupportedSystemLanguage("Klingon"));
            Assert.Equal("kor", Global.GetFontLangType("Kor"));
            Assert.Equal("eng", Global.GetFontLangType("Ger"));
            Assert.Equal("eng", Global.GetFontLangType("Unknown"));
        }

        [Fact]
        public void TextHelpers_StripBBCodeAndCountLines()
        {
            Assert.Equal("Fanfare: Draw a card.", Global.ConvertToWithoutBBCode("[b]Fanfare[/b]: [ff0000]Draw[-] a card."));
            Assert.Equal(3, Global.GetTextLineCount("a\nb\nc"));
            Assert.Equal(0, Global.GetTextLineCount(""));
        }
    }
}
