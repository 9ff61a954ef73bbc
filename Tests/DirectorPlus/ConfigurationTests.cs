using System.IO;
using System.Linq;
using System.Windows.Forms;
using IxroLix.Configuration;
using IxroLix.UI;
using Xunit;

namespace VELDANIA.Tests.DirectorPlus
{
    /// <summary>
    /// The settings file of Director Plus, written by the configuration dialog and read back the
    /// way the next start reads it.
    /// </summary>
    [Collection("Director Plus")]
    public class ConfigurationTests
    {
        /// <summary>
        /// Tests in the "Director Plus" collection share the settings file and the session, and
        /// xUnit runs them one at a time.
        /// </summary>
        [Fact]
        public void Load_WithoutSettingsFile_GivesDefaultsThatAskForAReview()
        {
            // Deleting a file that does not exist does nothing, so the test starts from the
            // no-file state either way.
            File.Delete(VELDANIAConfiguration.FilePath);

            var config = VELDANIAConfiguration.Load();

            // Unequal versions are what make a fresh start ask for a review.
            Assert.NotEqual(config.ConfigVersion, config.LastConfigVersion);
            Assert.Equal("", config.ACOMCOMPort);
            Assert.Equal("VELDANIA600S/VELDANIA1200S", config.AmplifierType);
            Assert.Equal("Off", config.LoggerIntegration);
            Assert.True(config.ConnectOnStartup);
            Assert.Equal("Style 1", config.ControlPanelType);
            Assert.Equal(-1, config.MiniControlPanelLocationX);
        }

        [Fact]
        public void DialogOK_SavesTheChoicesAndVersion_AndTheNextStartReadsThemBack()
        {
            // This value is not shown in the dialog. It checks that saving keeps what the dialog
            // does not edit.
            SystemConfiguration.Instance.VELDANIAConfiguration.ControlPanelType = "Style 2";

            using (var dialog = new ConfigurationDialog())
            {
                // The combo boxes are told apart by their items. Single fails if two of them hold
                // the same item.
                var comboBoxes = dialog.Controls.OfType<ComboBox>().ToArray();
                comboBoxes.Single(c => c.Items.Contains("VELDANIA2000A")).SelectedItem = "VELDANIA2000A";
                comboBoxes.Single(c => c.Items.Contains("N1MM+")).SelectedItem = "N1MM+";
                dialog.Controls.OfType<NumericUpDown>().Single().Value = 2;
                // Clearing every box covers both ConnectOnStartup and ShowControlPanelOnStartup.
                foreach (var checkBox in dialog.Controls.OfType<CheckBox>())
                    checkBox.Checked = false;
                // PerformClick does nothing unless the button can be selected, which needs a shown
                // form.
                dialog.Show();

                dialog.AcceptButton.PerformClick();
            }

            // Read back through Load, as the next start does, not from the in-memory instance.
            var saved = VELDANIAConfiguration.Load();
            Assert.Equal(saved.ConfigVersion, saved.LastConfigVersion);
            Assert.Equal("VELDANIA2000A", saved.AmplifierType);
            Assert.Equal("N1MM+", saved.LoggerIntegration);
            Assert.Equal(2, saved.LoggerRadioNumber);
            Assert.False(saved.ConnectOnStartup);
            Assert.False(saved.ShowControlPanelOnStartup);
            // Settings the dialog does not edit are saved as they stand.
            Assert.Equal("Style 2", saved.ControlPanelType);
        }
    }
}
