using System.Linq;
using System.Windows.Forms;
using Synergy.Management.Properties;
using Xunit;
using static Synergy.Tests.ProgramHarness;

namespace Synergy.Tests
{
    public class MainWindowTests : IClassFixture<EmsServiceFixture>, System.IDisposable
    {
        private readonly ProgramHarness h;

        public MainWindowTests(EmsServiceFixture service)
        {
            h = new ProgramHarness(service);
        }

        public void Dispose() => h.Dispose();

        [Fact]
        public void ConnectWithGoodUrlOpensTheWindowAndSavesUrlAndUser()
        {
            var form = h.Open("engineer", "Calib#2024");
            Assert.True(form.Visible);
            Assert.Empty(h.Dialogs.Skip(1));
            Assert.Equal(h.Server.RestUrl, Settings.Default.RestUrl);
            Assert.Equal("engineer", Settings.Default.DBUser);
            Assert.True(Get<DataGridView>(form, "mainDataGrid").RowCount > 0);
        }

        [Fact]
        public void WrongUrlShowsTheErrorAndAsksAgain()
        {
            h.AnswerConnect("admin", "admin", "http://127.0.0.1:1/");
            h.Answer(DialogResult.OK);
            var form = h.Open();
            Assert.Equal(3, h.Dialogs.Count);
            Assert.StartsWith("Connection Error: Could not connect", h.Dialogs[1]);
            Assert.Equal(h.Server.RestUrl, Settings.Default.RestUrl);
        }
    }
}
