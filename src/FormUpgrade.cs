/*
 * Drives a firmware upgrade through the protocol object it is given. Open File loads the chosen
 * file's bytes and name into that object. Start runs SendYmodem on a background thread, and Stop
 * only sets StopUpgrade for that thread to see. Progress comes back on the sending thread through
 * SetProgressStep.
 */
using DTU.Language;
using DTU.Protocol;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DTU
{
    /// <summary>
    /// DTU升级窗口, sends a firmware file by YMODEM.
    /// </summary>
    public class FormUpgrade : Form
    {
        private ProtocolYMODEM mProtocol;

        public FormUpgrade(ProtocolYMODEM protocol)
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
            mProtocol = protocol;
            mProtocol.SetProgressStep += SetProgressStep;
        }

        private void SetProgressStep(int step, int max)
        {
            // Invoke blocks the sending thread until the bar is updated. Maximum is set before
            // Value so a step above the old maximum does not throw: with an old maximum of 100,
            // step 150 of 300 still works.
            Invoke(new MethodInvoker(delegate
            {
                progressBarUpgrade.Maximum = max;
                progressBarUpgrade.Value = step;
            }));
        }

        private void ButtonOpenFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            if (openFileDlg.ShowDialog() != DialogResult.OK)
            { return; }

            mProtocol.UpgradePacket = File.ReadAllBytes(openFileDlg.FileName);
            mProtocol.UpgradePacketName = Path.GetFileName(openFileDlg.FileName);
            textBoxFile.Text = openFileDlg.FileName;
        }

        private void ButtonStart_Click(object sender, EventArgs e)
        {
            progressBarUpgrade.Value = 0;
            new Thread(mProtocol.SendYmodem) { IsBackground = true }.Start();
        }

        private void ButtonStop_Click(object sender, EventArgs e)
        {
            mProtocol.StopUpgrade = true;
        }

        private TextBox textBoxFile;
        private Button buttonOpenFile;
        private ProgressBar progressBarUpgrade;
        private Button buttonStart;
        private Button buttonStop;

        private void InitializeComponent()
        {
            textBoxFile = new TextBox();
            buttonOpenFile = new Button();
            progressBarUpgrade = new ProgressBar();
            buttonStart = new Button();
            buttonStop = new Button();
            SuspendLayout();
            //
            // textBoxFile
            //
            textBoxFile.Location = new Point(12, 15);
            textBoxFile.Name = "textBoxFile";
            textBoxFile.ReadOnly = true;
            textBoxFile.Size = new Size(440, 28);
            textBoxFile.TabIndex = 0;
            //
            // buttonOpenFile
            //
            buttonOpenFile.Location = new Point(462, 12);
            buttonOpenFile.Name = "buttonOpenFile";
            buttonOpenFile.Size = new Size(110, 34);
            buttonOpenFile.TabIndex = 1;
            buttonOpenFile.Text = "Open File";
            buttonOpenFile.Click += ButtonOpenFile_Click;
            //
            // progressBarUpgrade
            //
            progressBarUpgrade.Location = new Point(12, 60);
            progressBarUpgrade.Name = "progressBarUpgrade";
            progressBarUpgrade.Size = new Size(560, 25);
            //
            // buttonStart
            //
            buttonStart.Location = new Point(362, 100);
            buttonStart.Name = "buttonStart";
            buttonStart.Size = new Size(100, 34);
            buttonStart.TabIndex = 2;
            buttonStart.Text = "Start";
            buttonStart.Click += ButtonStart_Click;
            //
            // buttonStop
            //
            buttonStop.Location = new Point(472, 100);
            buttonStop.Name = "buttonStop";
            buttonStop.Size = new Size(100, 34);
            buttonStop.TabIndex = 3;
            buttonStop.Text = "Stop";
            buttonStop.Click += ButtonStop_Click;
            //
            // FormUpgrade
            //
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 148);
            Controls.Add(textBoxFile);
            Controls.Add(buttonOpenFile);
            Controls.Add(progressBarUpgrade);
            Controls.Add(buttonStart);
            Controls.Add(buttonStop);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormUpgrade";
            StartPosition = FormStartPosition.CenterParent;
            Text = "DTU Upgrade";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
