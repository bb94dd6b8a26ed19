namespace DorreLio.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void FirstStartShowsBuiltInProfilesAndKeepsThem()
        {
            using (var app = new App(freshData: true))
            {
                Assert.Equal(5, app.Ui(() => app.Get<ComboBox>("cbProfile").Items.Count));
                Assert.True(app.Ui(() => app.Get<FlowLayoutPanel>("flpRadios").Controls.Count) > 0);
                Assert.NotNull(app.Ui(() => app.Get<PictureBox>("pbHeader").Image));
                Assert.Contains(app.Ui(() => app.Get<ListBox>("lbLog").Items.Cast<string>().ToList()), entry => entry.Contains("Application started"));
                Assert.Contains(app.Messages, m => m.Contains("License file (license.txt) not found"));
            }
            string profiles = File.ReadAllText(Path.Combine(App.DataFolder, "RadioProfiles.cfg"));
            foreach (string name in new[] { "F-16C_50", "AH-64D_BLK_II", "CH-47Fbl1", "Controller", "FA_18C" })
                Assert.Contains("\"" + name + "\"", profiles);
        }
    }
}
