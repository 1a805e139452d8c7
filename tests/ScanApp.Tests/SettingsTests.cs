/*
 * Checks the settings cycle on the main form: defaults written and shown on a first start, export
 * and import through a separate file, restoring defaults from the menu, and values and window
 * bounds kept across a restart. Each test begins from StartFresh, so no earlier ini file affects
 * it, and values are set and read through the combo boxes' index or text.
 */
using System.Drawing;
using System.IO;
using Xunit;
using static ScanApp.Tests.TestUtil;

namespace ScanApp.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void FirstStartWritesDefaultsAndShowsThem()
        {
            var main = StartFresh();
            try
            {
                Assert.True(File.Exists(SettingPath));
                Assert.Contains("fblv=3", File.ReadAllText(SettingPath));
                Assert.Equal("JPEG", Combo(main, "dSkinComboBox_gs").Text);
                Assert.Equal("Flatbed", Combo(main, "dSkinComboBox_smms").Text);
                Assert.Equal("True color", Combo(main, "dSkinComboBox_scms").Text);
                Assert.Equal("300DPI", Combo(main, "dSkinComboBox_fblv").Text);
                Assert.Equal("Full draft", Combo(main, "dSkinComboBox_smqy").Text);
                Assert.Equal("Off", Combo(main, "dSkinComboBox_qww").Text);
                Assert.Equal("0", Combo(main, "dSkinComboBox_xz").Text);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void ExportedSettingsImportBack()
        {
            var main = StartFresh();
            try
            {
                // Indexes other than 0 are used so that the reset to 0 below can be told apart
                // from a successful import.
                Combo(main, "dSkinComboBox_gs").SelectedIndex = 2;
                Combo(main, "dSkinComboBox_scms").SelectedIndex = 1;
                Combo(main, "dSkinComboBox_xz").SelectedIndex = 3;
                string file = Path.Combine(Path.GetTempPath(), "export-test.ini");
                // SaveAsConfig writes to a file the test names, apart from SettingPath.
                main.SaveAsConfig(file);
                Combo(main, "dSkinComboBox_gs").SelectedIndex = 0;
                Combo(main, "dSkinComboBox_scms").SelectedIndex = 0;
                Combo(main, "dSkinComboBox_xz").SelectedIndex = 0;
                main.ReadConfig(file);
                Assert.Equal(2, Combo(main, "dSkinComboBox_gs").SelectedIndex);
                Assert.Equal(1, Combo(main, "dSkinComboBox_scms").SelectedIndex);
                Assert.Equal(3, Combo(main, "dSkinComboBox_xz").SelectedIndex);
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void SetDefaultRestoresDefaults()
        {
            var main = StartFresh();
            try
            {
                Combo(main, "dSkinComboBox_fblv").SelectedIndex = 5;
                // Saving index 5 first makes the later fblv=3 in the file proof that restoring
                // defaults rewrites the file as well as the combo.
                main.SaveConfig(SettingPath);
                Click(main, "恢复默认ToolStripMenuItem_Click");
                Assert.Equal(3, Combo(main, "dSkinComboBox_fblv").SelectedIndex);
                Assert.Contains("fblv=3", File.ReadAllText(SettingPath));
            }
            finally { main.Dispose(); }
        }

        [Fact]
        public void SettingsSavedOnCloseShowAtNextStart()
        {
            var main = StartFresh();
            Combo(main, "dSkinComboBox_smqy").SelectedIndex = 2;
            Combo(main, "dSkinComboBox_qww").SelectedIndex = 1;
            // Location and size are changed too, so the restart also has to bring back the window
            // bounds.
            main.Location = new Point(40, 30);
            main.Size = new Size(1340, 760);
            main.SaveConfig(SettingPath);
            main.Dispose();
            // Start, unlike StartFresh, leaves the ini files in place, so this form reads what
            // SaveConfig wrote just before Dispose.
            main = Start();
            try
            {
                Assert.Equal("A5", Combo(main, "dSkinComboBox_smqy").Text);
                Assert.Equal("On", Combo(main, "dSkinComboBox_qww").Text);
                Assert.Equal(new Point(40, 30), main.Location);
                Assert.Equal(new Size(1340, 760), main.Size);
            }
            finally { main.Dispose(); }
        }
    }
}
