/*
 * Checks the Kernel through its IKernel interface with xUnit facts covering text and ribbon lookup
 * by key and language, web addresses by name, and the version and info report. xUnit builds a new
 * class instance for each fact, so every fact gets its own Kernel.
 */
using System;
using Xunit;

namespace DocNavi
{
    public class KernelTests
    {
        private readonly IKernel kernel = new Kernel();

        [Fact]
        public void TextById()
        {
            Assert.True(kernel.HasText("MsgSaved"));
            Assert.Equal("Das Dokument wurde gespeichert.", kernel.GetText("MsgSaved", "DE"));
        }

        [Fact]
        public void RibbonLabelByFullKey()
        {
            Assert.True(kernel.HasRibbonText("TabDocNavi.GroupNavigate.BtnOutline.Label"));
            Assert.Equal("Gliederung", kernel.GetRibbonText("TabDocNavi.GroupNavigate.BtnOutline.Label", "DE"));
        }

        [Fact]
        public void WebAddressByName()
        {
            Assert.Equal("https://docnavi.example.com/help", kernel.GetUrl("Help"));
        }

        [Fact]
        public void VersionAndBuildInfo()
        {
            Assert.Equal("1.2.0", kernel.GetVersion());
            // The expected report joins its lines with Environment.NewLine, so the match depends
            // on the platform's line ending, and the counts must track the Kernel's data.
            Assert.Equal(string.Join(Environment.NewLine, "DocNaviKernel", "Version: 1.2.0", "Build: 2026-12-13",
                "Texts: 5", "Ribbon: 5", "Languages: EN,DE", "WebConfig: embedded (3)"), kernel.GetInfo());
        }

        [Fact]
        public void FallbackGoesRequestedThenEnglishThenGerman()
        {
            // MsgUpdateFound asked in DE yields English, so it has no German entry, while
            // MsgIndexBuilt asked in EN yields German, so only German exists for it.
            Assert.Equal("A new version is available.", kernel.GetText("MsgUpdateFound", "DE"));
            Assert.Equal("No document is open.", kernel.GetText("MsgNoDocument", "FR"));
            Assert.Equal("Das Inhaltsverzeichnis wurde erstellt.", kernel.GetText("MsgIndexBuilt", "EN"));
        }

        [Fact]
        public void LanguageIsTrimmedAndUpperCasedAndNullMeansEnglish()
        {
            // " de " is trimmed and upper-cased to DE before lookup.
            Assert.Equal("Suche", kernel.GetText("CaptionSearch", " de "));
            Assert.Equal("Search", kernel.GetText("CaptionSearch", null));
        }

        [Fact]
        public void BlankOrUnknownKeyGivesEmpty()
        {
            Assert.Equal("", kernel.GetText(null, "EN"));
            Assert.Equal("", kernel.GetText("  ", "EN"));
            Assert.Equal("", kernel.GetRibbonText("Tab.Unknown.Label", "EN"));
            Assert.False(kernel.HasText(""));
            Assert.False(kernel.HasRibbonText("Tab.Unknown.Label"));
        }

        [Fact]
        public void UrlSuffixIsDroppedInAnyCaseAndBlankOrUnknownGivesEmpty()
        {
            // " HelpURL " is trimmed and its URL suffix dropped, leaving Help, which matches the
            // name used in WebAddressByName.
            Assert.Equal("https://docnavi.example.com/help", kernel.GetUrl(" HelpURL "));
            Assert.Equal("https://docnavi.example.com/help", kernel.GetUrl("helpurl"));
            Assert.Equal("", kernel.GetUrl(" "));
            // An unknown name returns an empty string rather than null or an exception.
            Assert.Equal("", kernel.GetUrl("NoSuchURL"));
        }
    }
}
