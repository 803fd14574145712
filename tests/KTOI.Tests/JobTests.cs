using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace KTOI.Tests
{
    [Collection("app")]
    public class JobTests
    {
        private readonly App app;

        public JobTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_opens_the_tabs_with_lists_settings_and_profiles()
        {
            Assert.Equal(new[] { "Genral", "Mouse", "Areas", "Actions", "Record", "Advance" },
                app.Ui(() => app.C<TabControl>("TBCmain").TabPages.Cast<TabPage>().Select(p => p.Text).ToArray()));
            Assert.Equal(Appdata.areanames.Length, app.Ui(() => app.C<ComboBox>("CBareaname").Items.Count));
            Assert.Equal(Appdata.regdefval, Appdata.regval);
            Assert.Contains(app.SeedName, app.Ui(() => app.C<ComboBox>("CBprofile").Items.Cast<string>().ToArray()));
        }
    }
}
