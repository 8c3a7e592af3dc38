/*
 * Loads the bytes of a .cfg file into a text box as hex, lets the user edit them, and writes them
 * back as bytes. Open fills the read-only path box and the hex text. Save reuses that path, or
 * goes to Save As when the path box is empty. Both save routes pass through SaveConfigFile, which
 * checks the text and, on success, stores the written path for later Saves.
 */
using System;
using System.Windows.Forms;
using HexTools.Utilities;

namespace HexTools.Device
{
    /// <summary>
    /// 出厂配置文件（.cfg）窗体：文件的字节以十六进制显示与编辑。
    /// </summary>
    public class DevSetView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Button buttonOpen;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonSaveAs;
        private System.Windows.Forms.TextBox textBoxConfig;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DevSetView()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /**
        @fn         ButtonOpen_Click
        @details    打开配置文件，以十六进制显示
        **/
        private void ButtonOpen_Click(object sender, EventArgs e)
        {
            string fileName = FilesHelper.SelectFile("Config File|*.cfg");
            // An empty result leaves the current path and hex text as they were.
            if (fileName != string.Empty)
            {
                textBoxPath.Text = fileName;
                textBoxConfig.Text = UtilHelper.HexArray2HexStr(FilesHelper.ReadBinaryFile(fileName, 0, 0));
            }
        }

        /**
        @fn         ButtonSave_Click
        @details    保存到已打开的配置文件，未打开时另存为
        **/
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The path box is read-only and is set only by Open or by a successful save, so an
            // empty path means no file is tied to the form yet.
            if (textBoxPath.Text == string.Empty)
            {
                ButtonSaveAs_Click(sender, e);
            }
            else
            {
                SaveConfigFile(textBoxPath.Text);
            }
        }

        private void ButtonSaveAs_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Config File|*.cfg";
                dialog.RestoreDirectory = true;
                // If the dialog does not return OK, nothing is saved and the path stays unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    SaveConfigFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// 十六进制文本按字节写入文件；不是十六进制时不写入
        /// </summary>
        private void SaveConfigFile(string fileName)
        {
            // Spaces are stripped so that byte pairs written with spaces, such as "0A 1B", become
            // "0A1B"; other whitespace, such as line breaks, is not removed.
            string text = textBoxConfig.Text.Replace(" ", "");
            byte[] data = UtilHelper.HexStrToArray(text);
            // Input whose length isn't exactly two characters per parsed byte is rejected. For
            // example, "ABC" has 3 characters, which can never equal twice a byte count. On
            // rejection nothing is written and the path box keeps its old value.
            if (data == null || data.Length * 2 != text.Length)
            {
                AlertHelper.ErrorInfo("配置内容不是有效的十六进制数据");
                return;
            }
            FilesHelper.WriteBinaryFile(data, data.Length, fileName);
            textBoxPath.Text = fileName;
            AlertHelper.TipsInfo("保存成功：" + fileName);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonSaveAs = new System.Windows.Forms.Button();
            this.textBoxConfig = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxConfig);
            this.groupBox1.Controls.Add(this.buttonSaveAs);
            this.groupBox1.Controls.Add(this.buttonSave);
            this.groupBox1.Controls.Add(this.buttonOpen);
            this.groupBox1.Controls.Add(this.textBoxPath);
            this.groupBox1.Location = new System.Drawing.Point(12, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(653, 276);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "出厂配置文件 (Hex)";
            // 
            // textBoxPath
            // 
            this.textBoxPath.Location = new System.Drawing.Point(12, 28);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            this.textBoxPath.Size = new System.Drawing.Size(343, 23);
            this.textBoxPath.TabIndex = 1;
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(373, 24);
            this.buttonOpen.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(87, 33);
            this.buttonOpen.TabIndex = 2;
            this.buttonOpen.Text = "Open";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.ButtonOpen_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(466, 24);
            this.buttonSave.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(87, 33);
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // buttonSaveAs
            // 
            this.buttonSaveAs.Location = new System.Drawing.Point(559, 24);
            this.buttonSaveAs.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonSaveAs.Name = "buttonSaveAs";
            this.buttonSaveAs.Size = new System.Drawing.Size(87, 33);
            this.buttonSaveAs.TabIndex = 4;
            this.buttonSaveAs.Text = "Save As";
            this.buttonSaveAs.UseVisualStyleBackColor = true;
            this.buttonSaveAs.Click += new System.EventHandler(this.ButtonSaveAs_Click);
            // 
            // textBoxConfig
            // 
            this.textBoxConfig.Location = new System.Drawing.Point(12, 65);
            this.textBoxConfig.Multiline = true;
            this.textBoxConfig.Name = "textBoxConfig";
            this.textBoxConfig.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxConfig.Size = new System.Drawing.Size(634, 200);
            this.textBoxConfig.TabIndex = 5;
            // 
            // DevSetView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 292);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "DevSetView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "出厂配置文件";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
