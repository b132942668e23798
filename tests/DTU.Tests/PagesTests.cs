/*
 * Builds each page type directly from the shipped template's command groups, outside the main
 * window, and drives it through SetData, GetData, CompareData and the import and export calls.
 * Device values come from the stubs folder's dtu_device.json. Cell colours tell values that match
 * the last data set (MistyRose) from edits (Red). Pages whose grid must enter edit mode are first
 * placed in a visible form through Show.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DTU.Common;
using DTU.Controls;
using DTU.Scheme;
using Xunit;
using static DTU.Tests.Harness;

namespace DTU.Tests
{
    public class PagesTests
    {
        /// <summary>
        /// The template is loaded once for the class, and every test builds its pages from this
        /// same scheme.
        /// </summary>
        static readonly CommandScheme Scheme = LoadTemplate();

        static CommandScheme LoadTemplate()
        {
            CommandScheme scheme = new CommandScheme();
            scheme.LoadScheme(Template);
            return scheme;
        }

        static List<CommandItem> Commands(string group)
        {
            // First throws if the template has no group of that name.
            return Scheme.UIScheme.First(g => g.GroupName == group).CommandList;
        }

        static Dictionary<string, string> Device()
        {
            // Reads the JSON as flat code-to-string pairs; each call returns a new dictionary, so
            // a test may change it freely.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Root, "stubs", "dtu_device.json")));
        }

        /// <summary>
        /// Shows a page in a form, as the main window's panel does, so its grid can edit.
        /// </summary>
        static Form Show(ControlBase page)
        {
            Form form = new Form { ClientSize = new Size(1200, 400) };
            page.Dock = DockStyle.Fill;
            form.Controls.Add(page);
            form.Show();
            Application.DoEvents();
            return form;
        }

        static DataGridView Grid(ControlBase page)
        {
            return Get<DataGridView>(page, "dataGridViewCmds");
        }

        [Fact]
        public void GeneralRowsTakeTheirEditorsAndTurnRedWhenChanged()
        {
            ControlGeneralRW page = new ControlGeneralRW(Commands("Basic Settings"), Scheme.ComboBoxScheme);
            using (Show(page))
            {
                DataGridView grid = Grid(page);
                // Each row has three cells, with the value in column 1 and the description in
                // column 2.
                Assert.Equal(3, grid.Rows[0].Cells.Count);
                Assert.Equal(16, ((DataGridViewTextBoxCell)grid.Rows[0].Cells[1]).MaxInputLength);
                // Row 1's value cell is a combo filled from the template's combo lists, in their
                // order.
                Assert.Equal(new object[] { "TRANSPARENT", "HJ212", "MODBUS" }, ((DataGridViewComboBoxCell)grid.Rows[1].Cells[1]).Items.Cast<object>());
                Assert.Equal("Data forwarding mode", grid.Rows[1].Cells[2].Value);

                page.SetData(Device());
                Assert.Equal(Color.MistyRose, grid.Rows[0].Cells[1].Style.BackColor);
                // Right after SetData nothing differs, so GetData returns no pairs.
                Assert.Empty(page.GetData());

                grid.Rows[0].Cells[1].Value = "NEW";
                grid.Rows[1].Cells[1].Value = "MODBUS";
                Assert.Equal(Color.Red, grid.Rows[0].Cells[1].Style.BackColor);
                // GetData returns only edited rows, keyed by their codes.
                Assert.Equal(new Dictionary<string, string> { { "id", "NEW" }, { "mode", "MODBUS" } }, page.GetData());

                // CompareData gets id NEW, equal to the edit, which clears that row's change; mode
                // gets HJ212, which differs from MODBUS, so that row stays changed.
                page.CompareData(new Dictionary<string, string> { { "id", "NEW" }, { "mode", "HJ212" } });
                Assert.Equal(new Dictionary<string, string> { { "mode", "MODBUS" } }, page.GetData());
                Assert.Equal(Color.MistyRose, grid.Rows[0].Cells[1].Style.BackColor);

                grid.Rows[1].Cells[1].Value = "TRANSPARENT";
                // Returning the cell to TRANSPARENT shows MistyRose, not Red, even though
                // CompareData was last given HJ212 for mode.
                Assert.Equal(Color.MistyRose, grid.Rows[1].Cells[1].Style.BackColor);
            }
        }

        [Fact]
        public void NumericRowEditsWithinItsLimits()
        {
            ControlGeneralRW page = new ControlGeneralRW(Commands("Basic Settings"), Scheme.ComboBoxScheme);
            using (Show(page))
            {
                DataGridView grid = Grid(page);
                page.SetData(Device());
                // Row 2 is the heartbeat row, as the GetData key below shows; BeginEdit needs the
                // current cell set on a shown grid.
                grid.CurrentCell = grid.Rows[2].Cells[1];
                Assert.True(grid.BeginEdit(true));
                NumericUpDown editor = Assert.IsType<DataGridViewNumericUpDownEditingControl>(grid.EditingControl);
                // The editor's range is 10 to 3600, and it starts at the loaded value.
                Assert.Equal(10, editor.Minimum);
                Assert.Equal(3600, editor.Maximum);
                Assert.Equal(60, editor.Value);

                // Text beyond Maximum is clamped on commit, so 99999 becomes 3600, stored as a
                // string and reported as an edit.
                editor.Text = "99999";
                grid.EndEdit();
                Assert.Equal("3600", grid.Rows[2].Cells[1].Value);
                Assert.Equal(new Dictionary<string, string> { { "heartbeat", "3600" } }, page.GetData());
            }
        }

        [Fact]
        public void RowsOfValuesSplitIntoColumnsAndJoinBack()
        {
            foreach (ControlBase page in new ControlBase[]
            {
                new ControlHJ212(Commands("HJ212 Factors"), Scheme.ComboBoxScheme),
                new ControlAutoQuery(Commands("Auto Query"), Scheme.ComboBoxScheme)
            })
            {
                // These pages are never shown, yet setting and reading values works without a
                // form.
                DataGridView grid = Grid(page);
                Dictionary<string, string> device = Device();
                // Row 0's Tag is its CommandItem, whose Code is the key in the device data.
                string code = ((CommandItem)grid.Rows[0].Tag).Code;
                string[] values = device[code].Split(',');
                page.SetData(device);
                // A value such as "a,b,c" fills cells 1, 2 and 3 in order, and cell 0 holds no
                // field.
                Assert.Equal(values, grid.Rows[0].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value));
                Assert.Empty(page.GetData());

                // Changing the first field marks it red, and GetData rebuilds the whole row as one
                // comma-joined value under the same code.
                grid.Rows[0].Cells[1].Value = "0";
                Assert.Equal(Color.Red, grid.Rows[0].Cells[1].Style.BackColor);
                values[0] = "0";
                Assert.Equal(new Dictionary<string, string> { { code, string.Join(",", values) } }, page.GetData());

                // A value with only two fields leaves the row as it was, so cell 1 still holds the
                // edited "0".
                page.SetData(new Dictionary<string, string> { { code, "1,2" } });
                Assert.Equal("0", grid.Rows[0].Cells[1].Value);
            }
        }

        [Fact]
        public void ServerCountShowsThatManyServers()
        {
            ControlGeneralRWForServer page = new ControlGeneralRWForServer(Commands("Server Settings"), Scheme.ComboBoxScheme);
            DataGridView grid = Grid(page);
            // Before any data, all 11 template rows of the group are shown.
            Assert.Equal(11, grid.RowCount);
            // A count of 3 gives the count row plus an address row and a port row for each
            // numbered server: 1 + 3 × 2 = 7.
            page.SetData(new Dictionary<string, string> { { "srvnum", "3" } });
            Assert.Equal(new[] { "srvnum", "srv1_addr", "srv1_port", "srv2_addr", "srv2_port", "srv3_addr", "srv3_port" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => ((CommandItem)r.Tag).Code));
            // A count of 1 switches to unnumbered rows that include the heartbeat rows, five rows
            // in all.
            page.SetData(new Dictionary<string, string> { { "srvnum", "1" } });
            Assert.Equal(new[] { "srvnum", "srv_addr", "srv_port", "srv_hb", "srv_hbdata" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => ((CommandItem)r.Tag).Code));

            // A count that is cleared, or empty as in a file exported before a read, changes no rows.
            using (Show(page))
            {
                grid.CurrentCell = grid.Rows[0].Cells[1];
                grid.BeginEdit(true);
                ((ComboBox)grid.EditingControl).SelectedIndex = -1;
                Assert.Equal(5, grid.RowCount);
                page.ImportParameters(new Dictionary<string, string> { { "srvnum", "" } });
                Assert.Equal(5, grid.RowCount);
            }

            // A template for one server only lists just "1" and its four rows.
            List<ComboBoxGroup> one = new List<ComboBoxGroup> { new ComboBoxGroup { GroupName = "ServerCount", ComboBoxItems = { "1" } } };
            // The page gets only the group's first five commands, and with a count of 1 it must
            // still show all five.
            page = new ControlGeneralRWForServer(Commands("Server Settings").GetRange(0, 5), one);
            page.SetData(new Dictionary<string, string> { { "srvnum", "1" } });
            Assert.Equal(5, Grid(page).RowCount);
        }

        [Fact]
        public void ExportedParametersImportBack()
        {
            List<ControlBase> pages = new List<ControlBase>
            {
                new ControlGeneralRW(Commands("Basic Settings"), Scheme.ComboBoxScheme),
                new ControlHJ212(Commands("HJ212 Factors"), Scheme.ComboBoxScheme),
                new ControlFunction(Commands("Functions"), Scheme.ComboBoxScheme)
            };
            pages.ForEach(p => p.SetData(Device()));
            ParameterScheme exported = new ParameterScheme();
            // Each page's export is merged into one parameter set before saving.
            pages.ForEach(p => Helper.MergeDictionary(exported.Parameters, p.ExportParameters()));
            string file = Path.GetTempFileName();
            exported.SaveScheme(file);

            DataGridView grid = Grid(pages[1]);
            // A cell is changed after the export, so the import must restore it.
            grid.Rows[1].Cells[2].Value = "changed";
            ParameterScheme imported = new ParameterScheme();
            imported.LoadScheme(file);
            pages.ForEach(p => p.ImportParameters(imported.Parameters));
            File.Delete(file);

            // The file holds six parameters across the three pages, and each page takes back its
            // own values from the shared set.
            Assert.Equal(6, imported.Parameters.Count);
            Assert.Equal("w01019", grid.Rows[1].Cells[2].Value);
            Assert.Equal("CMNET", imported.Parameters["apn"]);
        }

        [Fact]
        public void HomeShowsThePictureBesideTheProgram()
        {
            // Without HOME/Home.jpg beside the program, the picture box stays empty.
            Assert.Null(Get<PictureBox>(new ControlHome(), "pictureBoxHome").Image);
            string folder = Path.Combine(Application.StartupPath, "HOME");
            // The folder is removed afterwards only if this test created it.
            bool existed = Directory.Exists(folder);
            Directory.CreateDirectory(folder);
            try
            {
                using (Bitmap picture = new Bitmap(4, 4))
                    picture.Save(Path.Combine(folder, "Home.jpg"), ImageFormat.Jpeg);
                // A new ControlHome must load the JPEG written above, checked by its 4 × 4 size.
                Assert.Equal(new Size(4, 4), Get<PictureBox>(new ControlHome(), "pictureBoxHome").Image.Size);
            }
            finally
            {
                File.Delete(Path.Combine(folder, "Home.jpg"));
                if (!existed)
                    Directory.Delete(folder);
            }
        }
    }
}
