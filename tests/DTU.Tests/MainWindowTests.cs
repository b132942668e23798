/*
 * Runs the real main window against the process started by StartDevice, pressing toolbar buttons
 * through their private click handlers and waiting on the log list for the message each action
 * ends with. Tests that need the device open the port, and most then enter setup through
 * IntoSetup. Because of that, a later count of "Read parameters successfully!" must include the
 * one setup already logged. Modal dialogs go through Dialog, whose action runs while the dialog's
 * own loop is pumping. Tests without a device start the window on the default port name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DTU.Common;
using DTU.Controls;
using DTU.Protocol;
using Xunit;
using static DTU.Tests.Harness;

namespace DTU.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Each page sits in mControls under its group name, so a group the template lacks throws
        /// KeyNotFoundException.
        /// </summary>
        static DataGridView Grid(FormMain main, string group)
        {
            return Get<DataGridView>(Get<Dictionary<string, ControlBase>>(main, "mControls")[group], "dataGridViewCmds");
        }

        /// <summary>
        /// Column 1 holds the value on general pages, and pages that split a value over several
        /// columns pass a higher index. An unset cell reads as an empty string instead of throwing
        /// on null.
        /// </summary>
        static string Cell(FormMain main, string group, int row, int column = 1)
        {
            return (Grid(main, group).Rows[row].Cells[column].Value ?? string.Empty).ToString();
        }

        /// <summary>
        /// Opens the port, then enters setup, which reads every page. The wait ends on the first
        /// read success message, so callers that read again must wait for a count of two.
        /// </summary>
        static void IntoSetup(FormMain main)
        {
            Click(main, "ToolStripButtonOpen_Click");
            Click(main, "ToolStripButtonIntoSetup_Click");
            PumpUntilLogged(main, "Read parameters successfully!");
        }

        [Fact]
        public void StartShowsVersionAndTicksClock()
        {
            using (FormMain main = StartMain())
            {
                Assert.Equal("DTU Tool V" + typeof(FormMain).Assembly.GetName().Version, main.Text);
                ToolStripLabel clock = Get<ToolStripLabel>(main, "toolStripLabelDateTime");
                // The clock label must first be filled within three seconds and then change within
                // another three, which shows it ticks rather than being set once.
                Pump(() => !string.IsNullOrEmpty(clock.Text), 3000);
                string first = clock.Text;
                Pump(() => clock.Text != first, 3000);
            }
        }

        [Fact]
        public void TemplatePagesFollowTheGroupListAndABrokenFileIsLogged()
        {
            using (FormMain main = StartMain())
            {
                ListBox list = Get<ListBox>(main, "listBoxGroup");
                Dictionary<string, ControlBase> pages = Get<Dictionary<string, ControlBase>>(main, "mControls");
                // The list order and the dictionary's value order both follow the template's
                // groups, and each group is mapped to its own page type.
                Assert.Equal(new[] { "Home", "Basic Settings", "HJ212 Factors", "Auto Query", "Server Settings", "Functions" }, list.Items.Cast<string>());
                Assert.Equal(new[] { typeof(ControlHome), typeof(ControlGeneralRW), typeof(ControlHJ212), typeof(ControlAutoQuery), typeof(ControlGeneralRWForServer), typeof(ControlFunction) },
                    pages.Values.Select(p => p.GetType()));
                Assert.True(pages["Home"].Visible);

                // Changing SelectedIndex swaps the visible page at once, so the asserts right
                // after need no pumping.
                list.SelectedIndex = 2;
                Assert.True(pages["HJ212 Factors"].Visible);
                Assert.False(pages["Home"].Visible);
                Assert.Equal(2, Grid(main, "HJ212 Factors").RowCount);

                string broken = Path.GetTempFileName();
                // Unclosed XML makes loading fail; the window logs the failure and still holds the
                // six groups loaded before.
                File.WriteAllText(broken, "<CommandScheme><UIScheme>");
                Call(main, "LoadScheme", broken);
                PumpUntilLogged(main, "Load project failed!");
                Assert.Equal(6, list.Items.Count);
                File.Delete(broken);
            }
        }

        [Fact]
        public void PortSettingsReachStatusBarAndOptionsFile()
        {
            using (FormMain main = StartMain())
            {
                Dialog<FormPort>(() => Click(main, "ToolStripButtonPort_Click"), port =>
                {
                    // The dialog's properties are set directly, and OK then applies them to the
                    // window.
                    port.PortName = "/dev/ttyS9";
                    port.PortBaudRate = 9600;
                    port.PortParity = Parity.Even;
                    Get<Button>(port, "buttonOK").PerformClick();
                });
                // Reopening must show the saved parity, and Cancel must discard the /dev/ttyS8
                // name, which the status bar check below confirms.
                Dialog<FormPort>(() => Click(main, "ToolStripButtonPort_Click"), port =>
                {
                    Assert.Equal(Parity.Even, port.PortParity);
                    port.PortName = "/dev/ttyS8";
                    Get<Button>(port, "buttonCancel").PerformClick();
                });
                // The text lists name, baud rate, data bits, parity and stop bits; the 8 and the 1
                // were not set here.
                Assert.Equal("PORT: /dev/ttyS9, 9600, 8, EVEN, 1", Get<ToolStripStatusLabel>(main, "toolStripStatusLabelPort").Text);
                main.Close();
            }
            // PortName is overwritten first, so the assert only passes if Load reads /dev/ttyS9
            // back from Options.cfg, which proves that OK saved the file.
            Options.PortName = "COM1";
            Options.Load();
            Assert.Equal("/dev/ttyS9", Options.PortName);
            Assert.Equal(9600, Options.Baudrate);
        }

        [Fact]
        public void OpenAndClosePortFollowPermissionGroups()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                // Entering setup stays disabled until a port is open.
                Assert.False(Get<ToolStripButton>(main, "toolStripButtonIntoSetup").Enabled);
                List<string> heard = new List<string>();
                // This handler shows that the same opened message reaches MessageReceived
                // subscribers as well as the log list.
                Get<Communicate.Communicate>(main, "mComm").MessageReceived += (time, type, message) => heard.Add(message);
                Click(main, "ToolStripButtonOpen_Click");
                PumpUntilLogged(main, $"Port({device.Link}) opened");
                Pump(() => heard.Contains($"Port({device.Link}) opened"));
                // While the port is open, setup is enabled and opening again is not; closing
                // reverses the Open button.
                Assert.True(Get<ToolStripButton>(main, "toolStripButtonIntoSetup").Enabled);
                Assert.False(Get<ToolStripButton>(main, "toolStripButtonOpen").Enabled);
                Click(main, "ToolStripButtonClose_Click");
                PumpUntilLogged(main, $"Port({device.Link}) closed");
                Assert.True(Get<ToolStripButton>(main, "toolStripButtonOpen").Enabled);
            }
        }

        [Fact]
        public void IntoSetupReadsEveryPage()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                IntoSetup(main);
                Assert.Equal("DTU0001", Cell(main, "Basic Settings", 0));
                Assert.Equal("TRANSPARENT", Cell(main, "Basic Settings", 1));
                Assert.Equal("w01019", Cell(main, "HJ212 Factors", 1, 2));
                Assert.Equal("MODBUSRTU", Cell(main, "Auto Query", 0, 3));
                Assert.Equal("server2.example.com", Cell(main, "Server Settings", 3));
                Assert.True(Get<ToolStripButton>(main, "toolStripButtonWrite").Enabled);
            }
        }

        [Fact]
        public void IntoSetupWithoutAnswerFailsWhenPortCloses()
        {
            // The --boot argument, which the upgrade test also uses, leaves the setup request
            // unanswered in this test.
            using (Device device = StartDevice("--boot " + Path.GetTempFileName()))
            using (FormMain main = StartMain(device.Link))
            {
                Click(main, "ToolStripButtonOpen_Click");
                Click(main, "ToolStripButtonIntoSetup_Click");
                // Seeing that frame logged twice shows the request is repeated while unanswered;
                // closing the port must then end the attempt with a failure message.
                Pump(() => Log(main).Count(m => m == "2B 2B 2B 0D 0A") >= 2);
                Click(main, "ToolStripButtonClose_Click");
                PumpUntilLogged(main, "Into setup mode failed!");
            }
        }

        [Fact]
        public void ReadPutsDeviceValuesBack()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                IntoSetup(main);
                DataGridViewCell cell = Grid(main, "Basic Settings").Rows[2].Cells[1];
                // The value differs from the device's, so the read must visibly replace it.
                cell.Value = "999";
                Click(main, "ToolStripButtonReadAll_Click");
                // The count is two: one message from IntoSetup and one from this read.
                Pump(() => Log(main).Count(m => m == "Read parameters successfully!") == 2);
                Assert.Equal("60", cell.Value);
                // MistyRose marks a cell that matches what was read; the red of the edit is gone.
                Assert.Equal(System.Drawing.Color.MistyRose, cell.Style.BackColor);
            }
        }

        [Fact]
        public void SaveWritesChangedCellsOnly()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                IntoSetup(main);
                // Writing with nothing edited logs "No parameters!" instead of a success message.
                Click(main, "ToolStripButtonWrite_Click");
                PumpUntilLogged(main, "No parameters!");

                DataGridViewCell id = Grid(main, "Basic Settings").Rows[0].Cells[1];
                id.Value = "DTU0042";
                Grid(main, "HJ212 Factors").Rows[0].Cells[2].Value = "w99999";
                // Red marks an edited cell that is not yet saved.
                Assert.Equal(System.Drawing.Color.Red, id.Style.BackColor);
                Click(main, "ToolStripButtonWrite_Click");
                PumpUntilLogged(main, "Save parameters successfully!");
                // The logged request holds just the two edited parameters. The HJ212 row goes as
                // its whole comma-joined row under hj1, even though only its second field changed.
                Assert.Contains("{\"cmd\":\"write\",\"data\":{\"id\":\"DTU0042\",\"hj1\":\"1,w99999,60,1,1,3,0,2,F32ABCD\"}}", Log(main));
                Assert.Equal(System.Drawing.Color.MistyRose, id.Style.BackColor);

                // A read after another local edit brings DTU0042 back, showing that the device
                // kept the written value.
                id.Value = "other";
                Click(main, "ToolStripButtonReadAll_Click");
                Pump(() => Log(main).Count(m => m == "Read parameters successfully!") == 2);
                Assert.Equal("DTU0042", id.Value);
            }
        }

        [Fact]
        public void FunctionRowsReportTheDeviceAnswer()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                IntoSetup(main);
                // This edit is never saved; the check after Restore expects DTU0001 in its place.
                Grid(main, "Basic Settings").Rows[0].Cells[1].Value = "changed";
                // FunctionCmdClick takes the row name and the command code; the device's OK is
                // expected in the first cell of the Functions grid's first row.
                Call(main, "FunctionCmdClick", "Reboot", "reboot");
                PumpUntilLogged(main, "Execute function successfully!");
                Assert.Equal("OK", Cell(main, "Functions", 0, 0));

                Call(main, "FunctionCmdClick", "Self Test", "selftest");
                // An unsupported function logs the device's error code and text instead of the
                // success message.
                PumpUntilLogged(main, "404: The function is not supported!");

                Call(main, "FunctionCmdClick", "Restore", "restore");
                Pump(() => Log(main).Count(m => m == "Execute function successfully!") == 2);
                // After Restore, the Basic Settings cell shows DTU0001 instead of the unsaved
                // "changed", so the page has been refilled from the device.
                Assert.Equal("DTU0001", Cell(main, "Basic Settings", 0));
            }
        }

        [Fact]
        public void SendCmdLogsTheEcho()
        {
            using (Device device = StartDevice())
            using (FormMain main = StartMain(device.Link))
            {
                Click(main, "ToolStripButtonOpen_Click");
                // The send runs inside the dialog action because FormCmd is modal. The action
                // pumps until both the sent line and the device's echo of it are logged.
                Dialog<FormCmd>(() => Click(main, "ToolStripButtonSendCmd_Click"), cmd =>
                {
                    Get<TextBox>(cmd, "textBoxCmd").Text = "AT+VER";
                    Get<Button>(cmd, "buttonSend").PerformClick();
                    Pump(() => Log(main).Count(m => m.StartsWith("AT+VER")) == 2);
                });
            }
        }

        [Fact]
        public void UpgradeSendsTheFirmwareAndStopFails()
        {
            string output = Path.GetTempFileName();
            // Byte i is i * 7 cut to a byte, so byte 40 is 280 - 256 = 24, giving a pattern that
            // shows misplaced or dropped bytes.
            byte[] firmware = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            // The device gets output as a file for what it receives, and the last assert compares
            // that file with firmware.
            using (Device device = StartDevice("--boot " + output))
            using (FormMain main = StartMain(device.Link))
            {
                Click(main, "ToolStripButtonOpen_Click");
                ProtocolYMODEM ymodem = Get<ProtocolYMODEM>(main, "mUpgradeProtocol");
                // The image and its name go straight into the YMODEM object used for upgrades,
                // with no file chosen through the window.
                ymodem.UpgradePacket = firmware;
                ymodem.UpgradePacketName = "fw.bin";
                Dialog<FormUpgrade>(() => Click(main, "toolStripButtonUpgrade_Click"), upgrade =>
                {
                    Get<Button>(upgrade, "buttonStart").PerformClick();
                    // A longer limit is used because the whole image crosses the serial link.
                    PumpUntilLogged(main, "Upgrade successfully!", 60000);
                    // Progress is checked as a percentage of Maximum, so the test does not depend
                    // on the bar's range.
                    Assert.Equal(100, Get<ProgressBar>(upgrade, "progressBarUpgrade").Value * 100 / Get<ProgressBar>(upgrade, "progressBarUpgrade").Maximum);

                    Get<Button>(upgrade, "buttonStart").PerformClick();
                    // The second "Wait C..." belongs to this second start, which is still waiting
                    // when Stop is pressed, and Stop must then log a failure.
                    Pump(() => Log(main).Count(m => m == "Wait C...") == 2);
                    Get<Button>(upgrade, "buttonStop").PerformClick();
                    PumpUntilLogged(main, "Upgrade failed!");
                });
                // After the dialog, the communication object's protocol is expected to be
                // ProtocolDTU again, read through CommProtocol by reflection.
                PropertyInfo protocol = typeof(Communicate.Communicate).GetProperty("CommProtocol");
                Assert.IsType<ProtocolDTU>(protocol.GetValue(Get<Communicate.Communicate>(main, "mComm")));
            }
            // The file is read after the using block, when Dispose has ended the device process
            // and waited for its exit.
            Assert.Equal(firmware, File.ReadAllBytes(output));
        }

        [Fact]
        public void LogRowsOpenTheirDetailAndClear()
        {
            using (FormMain main = StartMain())
            {
                ListView log = Get<ListView>(main, "listViewLog");
                // ShowMessage is called directly with the ERROR type and a two-line text, and an
                // error row is expected to be red.
                Call(main, "ShowMessage", DateTime.Now, Helper.CustomMessage.ERROR, "line one\r\nline two");
                Assert.Equal(System.Drawing.Color.Red, log.Items[log.Items.Count - 1].BackColor);
                log.Items[log.Items.Count - 1].Selected = true;
                // Double-clicking the selected row opens FormDetail with the full multi-line text
                // and the type's name.
                Dialog<FormDetail>(() => Call(main, "ListViewLog_DoubleClick", log, EventArgs.Empty), detail =>
                {
                    Assert.Equal("line one\r\nline two", Get<TextBox>(detail, "textBoxMessage").Text);
                    Assert.Equal("ERROR", Get<Label>(detail, "labelTypeValue").Text);
                });
                Click(main, "ToolStripButtonClearLog_Click");
                Assert.Empty(log.Items);
            }
        }

        [Fact]
        public void CalculatorAndNoteBookStartTheirPrograms()
        {
            string bin = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(bin);
            foreach (string name in new[] { "calc.exe", "notepad.exe" })
            {
                // Each script, named after the program it replaces, only touches a marker file
                // named after itself.
                File.WriteAllText(Path.Combine(bin, name), $"#!/bin/sh\ntouch {bin}/{name}.ran\n");
                System.Diagnostics.Process.Start("chmod", $"+x {bin}/{name}").WaitForExit();
            }
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder goes first in PATH, joined with ':' as on Unix, so the window's process
            // start finds these scripts; the finally block restores PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                using (FormMain main = StartMain())
                {
                    Click(main, "toolStripButtonCalculator_Click");
                    Click(main, "toolStripButtonNoteBook_Click");
                    // Both markers must appear within five seconds, one from each button.
                    Pump(() => File.Exists(bin + "/calc.exe.ran") && File.Exists(bin + "/notepad.exe.ran"), 5000);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(bin, true);
            }
        }

        [Fact]
        public void AboutShowsTheVersion()
        {
            using (FormMain main = StartMain())
            {
                // labelVersion holds "V" plus the assembly version, the same version the main
                // title shows.
                Dialog<FormAbout>(() => Click(main, "toolStripButtonAbout_Click"), about =>
                    Assert.Equal("V" + typeof(FormMain).Assembly.GetName().Version, Get<Label>(about, "labelVersion").Text));
            }
        }
    }
}
