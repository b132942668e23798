/*
 * A small dialog for one test command. Send, or Enter through AcceptButton, raises TestCmdEvent
 * with the typed text plus "\r\n"; the form sends nothing itself. With no subscriber a click does
 * nothing, and the box is not cleared, so the command can be repeated.
 */
using DTU.Language;
using System;
using System.Drawing;
using System.Windows.Forms;
using static DTU.Common.Helper;

namespace DTU
{
    /// <summary>
    /// 测试命令窗口
    /// </summary>
    public class FormCmd : Form
    {
        public event TestCmdEventHandler TestCmdEvent;

        public FormCmd()
        {
            InitializeComponent();
            LanguageService.InitiMultiLanguages(this);
        }

        /// <summary>
        /// The command line as it goes out: the text typed, ended by "\r\n" as a terminal sends it.
        /// </summary>
        public string CmdStr
        {
            get { return textBoxCmd.Text + "\r\n"; }
        }

        private void ButtonSend_Click(object sender, EventArgs e)
        {
            TestCmdEvent?.Invoke(CmdStr);
        }

        private TextBox textBoxCmd;
        private Button buttonSend;

        private void InitializeComponent()
        {
            textBoxCmd = new TextBox();
            buttonSend = new Button();
            SuspendLayout();
            //
            // textBoxCmd
            //
            textBoxCmd.Location = new Point(12, 15);
            textBoxCmd.Name = "textBoxCmd";
            textBoxCmd.Size = new Size(460, 28);
            textBoxCmd.TabIndex = 0;
            //
            // buttonSend
            //
            buttonSend.Location = new Point(482, 12);
            buttonSend.Name = "buttonSend";
            buttonSend.Size = new Size(90, 34);
            buttonSend.TabIndex = 1;
            buttonSend.Text = "Send";
            buttonSend.Click += ButtonSend_Click;
            //
            // FormCmd
            //
            AcceptButton = buttonSend;
            AutoScaleDimensions = new SizeF(10F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(584, 60);
            Controls.Add(textBoxCmd);
            Controls.Add(buttonSend);
            Font = new Font("微软雅黑", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCmd";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Send Cmd";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
