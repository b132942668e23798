/*
 * Checks language lookup and write-back end to end. The test writes LanguageType.xml and
 * LanguageUI.xml into a fresh temp folder, makes that folder the current directory, and creates a
 * second application domain whose Probe translates two known IDs and one unknown one. After the
 * domain unloads, the files are read back. This confirms that the unknown ID was appended and that
 * the existing entries and the default language are still there.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DTU.Language;
using Xunit;

namespace DTU.Tests
{
    public class LanguageTests
    {
        /// <summary>
        /// Runs in its own application domain, so the language files are read afresh from the
        /// working folder and written back when the domain ends.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            public string[] Translate()
            {
                FormCmd form = new FormCmd();
                // The FormCmd title is expected to come through the "Send Cmd" entry as Envoyer,
                // and an ID with no entry comes back as itself.
                return new[] { LanguageService.GetLanguageString("Upgrade failed!"), form.Text, LanguageService.GetLanguageString("A new message") };
            }
        }

        [Fact]
        public void LanguageFilesTranslateAndAreWrittenBack()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Language"));
            File.WriteAllText(Path.Combine(folder, "Language", "LanguageType.xml"),
                "<LanguageType><DefaultLanguage>French</DefaultLanguage></LanguageType>");
            File.WriteAllText(Path.Combine(folder, "Language", "LanguageUI.xml"),
                "<LanguageUI><Languages>" +
                "<LanguageInfo><ID>Upgrade failed!</ID><French>Échec de la mise à jour</French></LanguageInfo><!-- the send dialog -->" +
                "<LanguageInfo><ID>Send Cmd</ID><French>Envoyer</French></LanguageInfo>" +
                "</Languages></LanguageUI>");
            string current = Directory.GetCurrentDirectory();
            // The directory is switched before CreateDomain so the probe domain finds this
            // folder's files, and the finally block restores it even when the assertion fails.
            Directory.SetCurrentDirectory(folder);
            AppDomain domain = AppDomain.CreateDomain("language", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Probe probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                Assert.Equal(new[] { "Échec de la mise à jour", "Envoyer", "A new message" }, probe.Translate());
            }
            finally
            {
                // Unloading is what writes the files back, so the reads below must come after it.
                AppDomain.Unload(domain);
                Directory.SetCurrentDirectory(current);
            }
            string written = File.ReadAllText(Path.Combine(folder, "Language", "LanguageUI.xml"));
            Assert.Contains("<ID>A new message</ID>", written);
            Assert.Contains("<French>Envoyer</French>", written);
            Assert.Contains("<DefaultLanguage>French</DefaultLanguage>", File.ReadAllText(Path.Combine(folder, "Language", "LanguageType.xml")));
            Directory.Delete(folder, true);
        }
    }
}
