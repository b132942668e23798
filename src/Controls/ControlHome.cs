/*
 * Home page control that fills its area with a stretched picture loaded from HOME\Home.jpg under
 * the application's startup folder, and stays blank when that file is absent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace DTU.Controls
{
    /// <summary>
    /// 主页控件
    /// </summary>
    public class ControlHome : ControlBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBoxHome;

        #region 构造和析构函数

        public ControlHome()
        {
            InitializeComponent();

            //加载主页图
            string file = Path.Combine(Application.StartupPath, "HOME", "Home.jpg");
            // The existence check keeps a missing image from making the constructor throw.
            if (File.Exists(file))
            {
                this.pictureBoxHome.Load(file);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private void InitializeComponent()
        {
            this.pictureBoxHome = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHome)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxHome
            // 
            this.pictureBoxHome.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBoxHome.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxHome.Name = "pictureBoxHome";
            this.pictureBoxHome.Size = new System.Drawing.Size(900, 573);
            this.pictureBoxHome.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxHome.TabIndex = 0;
            this.pictureBoxHome.TabStop = false;
            // 
            // ControlHome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxHome);
            this.Name = "ControlHome";
            this.Size = new System.Drawing.Size(900, 573);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHome)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
