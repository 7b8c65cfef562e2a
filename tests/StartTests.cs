/*
 * Opens the main window on a fresh working folder and checks that start lists version folder V1
 * and device type SELVENIA, logs the 4711 assignment and the loaded HMI hex, and shows no box.
 */
using System.Linq;
using Xunit;

namespace ObleNia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartListsTheVersionsAndMaterialNumbersAndLoadsTheHmiImage()
        {
            Ui.Start();
            Ui.WorkFolder();
            using (Form1 form = Ui.Open())
            {
                Assert.Equal(new object[] { "V1" }, form.comboBoxSW_Vers.Items.Cast<object>());
                Assert.Equal("SELVENIA", form.comboBoxDeviceType.Text);
                string log = Ui.Log(form);
                Assert.Contains("4711: Source folder - V1", log);
                Assert.Contains("Pic32-HMI Quelldatei ist erfolgreich geladen", log);
                Assert.Empty(Ui.Boxes);
            }
        }
    }
}
