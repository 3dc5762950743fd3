/*
 * Round-trips text through CEncryption and checks its salted MD5 hashing, its password test, and
 * how it handles a SynergyCrypt run held past its time limit. The static constructor runs once
 * before any test, so every test's CEncryption can find the tool. The one test that slows the tool
 * clears its setting again in a finally block, so later runs stay fast.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZALVERO.FormsEncryption;

namespace Synergy.Tests
{
    public class EncryptionTests
    {
        // MD5 of "s3cret" + the salt "FNzUGBxz", in lower-case hex.
        private const string Hash = "38160a5b613e1d4e5b55937c51f98391";

        private readonly CEncryption encryption = new CEncryption();

        // CEncryption runs SynergyCrypt.exe from the entry assembly's folder, but the tests run in an AppDomain that
        // has none. Running the tool's Main in this domain once makes SynergyCrypt.exe the domain's entry assembly.
        static EncryptionTests()
        {
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SynergyCrypt.exe"),
                new[] { "SynergyCrypt", "encrypt", "" });
        }

        [Fact]
        public void EncryptThenDecryptStringReturnsTheText()
        {
            string encrypted = encryption.Encrypt("Ward 4 freezer");
            Assert.NotEqual("Ward 4 freezer", encrypted);
            Assert.Equal("Ward 4 freezer", encryption.DecryptString(encrypted));
        }

        [Fact]
        public void EncryptStopsASynergyCryptThatTakesTooLongAndReturnsNoEarlierResult()
        {
            // A successful call comes first, so the null asserted below shows that Encrypt does
            // not hand back an earlier result.
            Assert.NotNull(encryption.Encrypt("Ward 4 freezer"));
            // SynergyCrypt reads this setting, and the value keeps the tool running long enough
            // for Encrypt to give up on it.
            Environment.SetEnvironmentVariable("SYNERGYCRYPT_DELAY", "20000");
            using (var h = new ProgramHarness(null))
            {
                // Queues the OK that closes the error box Encrypt shows once it stops the tool.
                h.Answer(DialogResult.OK);
                try
                {
                    Assert.Null(encryption.Encrypt("Ward 5 freezer"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SYNERGYCRYPT_DELAY", null);
                }
                // Single also proves that exactly one box was shown for the stopped run.
                Assert.StartsWith(": Error during encryption: ", h.Dialogs.Single());
            }
        }

        [Fact]
        public void MD5PswSaltedHasherGivesTheSaltedMd5InHex()
        {
            Assert.Equal(Hash, encryption.MD5PswSaltedHasher("s3cret"));
        }

        [Fact]
        public void SynergyPswdTestAcceptsThePasswordOfTheHash()
        {
            Assert.True(encryption.SynergyPswdTest("s3cret", Hash));
        }

        [Fact]
        public void SynergyPswdTestBranches()
        {
            // Each line pins one branch. A null password against an empty hash passes, and an
            // empty password or a null hash fails. A password that differs only in letter case
            // fails, so the comparison is case-sensitive.
            Assert.True(encryption.SynergyPswdTest(null, ""));
            Assert.False(encryption.SynergyPswdTest("", Hash));
            Assert.False(encryption.SynergyPswdTest("s3cret", null));
            Assert.False(encryption.SynergyPswdTest("S3cret", Hash));
        }
    }
}
