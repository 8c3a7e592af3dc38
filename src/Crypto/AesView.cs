/*
 * Lets the user generate, view, copy and apply a 16-byte AES key and IV. The form keeps private
 * working copies of the key and IV, cloned from DfuConfig when it is built. The Random buttons
 * refill those copies from a cryptographic generator and show them either through HexArray2Str or
 * as printable characters, depending on each Hex checkbox. Nothing reaches DfuConfig until a
 * confirm button clones a working array back, and the copy buttons put the text box contents, not
 * the arrays, on the clipboard.
 */
using System;
using System.Drawing;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using HexTools.Utilities;
using HexTools.DFU;

namespace HexTools.Crypto
{
    /// <summary>
    /// AES 密钥与初始向量生成窗体。
    /// </summary>
    public class AESView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckBox checkBoxKeyHex;
        private System.Windows.Forms.Button buttonAESKeyGenerate;
        private System.Windows.Forms.Button buttonAESKeyConfirm;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxAESKEY;
        private System.Windows.Forms.Button buttonAESKEYCopy;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonAESIVCopy;
        private System.Windows.Forms.TextBox textBoxAESIV;
        private System.Windows.Forms.Button buttonAESIVGenerate;
        private System.Windows.Forms.Button buttonAESIVConfirm;
        private System.Windows.Forms.CheckBox checkBoxIVHex;
        /// <summary>
        /// Working key, cloned so that generating new bytes here leaves DfuConfig's array unchanged
        /// until the user confirms.
        /// </summary>
        private byte[] AESKEY = (byte[])DfuConfig.AESCryptoKey.Clone();
        private byte[] AESIV = (byte[])DfuConfig.AESCryptoIV.Clone();
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AESView()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            // Load is wired here rather than in InitializeComponent; the handler fills both boxes
            // from the current DfuConfig values just before the form first appears.
            Load += new EventHandler(AESView_Load);
        }
        private void AESView_Load(object sender, EventArgs e)
        {
            textBoxAESKEY.Text = UtilHelper.HexArray2Str(DfuConfig.AESCryptoKey);
            textBoxAESIV.Text = UtilHelper.HexArray2Str(DfuConfig.AESCryptoIV);
        }

        /// <summary>
        /// Reads four generator bytes as an unsigned 32-bit number and folds it into [minValue,
        /// maxValue) by remainder. maxValue must exceed minValue or the divisor is zero. Example:
        /// value 1000 with 33 and 127 gives 1000 % 94 = 60, returned as 93.
        /// </summary>
        private static int NextSecure(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            uint value = BitConverter.ToUInt32(buffer, 0);
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

        /**
        @fn         buttonAESKeyGenerate_Click
        @param[in]  sender 按键对象
        @param[in]  e      参数
        @brief      buttonAESKeyGenerate_Click
        @details    生成随机数 Key
        **/
        private void buttonAESKeyGenerate_Click(object sender, System.EventArgs e)
        {
            RandomNumberGenerator rd = RandomNumberGenerator.Create();
            // Both branches overwrite indices 0 to 15 in place, so AESKEY must hold at least 16
            // bytes or the loop throws.
            if (checkBoxKeyHex.Checked)
            {
                for (int i = 0; i < 16; i++)
                {
                    AESKEY[i] = (byte)(NextSecure(rd, 0, 255));
                }
                textBoxAESKEY.Text = UtilHelper.HexArray2Str(AESKEY);
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    // Text mode keeps every byte in 33..126, printable ASCII without space, so the
                    // UTF-8 decode below yields exactly one character per byte and the box shows
                    // 16 characters.
                    AESKEY[i] = (byte)(NextSecure(rd, 33, 127));
                }
                textBoxAESKEY.Text = System.Text.Encoding.UTF8.GetString(AESKEY);
            }
            rd.Dispose();
        }
        /**
        @fn         buttonAESKEYCopy_Click
        @param[in]  sender 按键对象
        @param[in]  e      参数
        @brief      buttonAESKEYCopy_Click
        @details    复制 Key
        **/
        private void buttonAESKEYCopy_Click(object sender, System.EventArgs e)
        {
            // Copies whatever the box holds, including hand edits, which the confirm button never
            // reads.
            Clipboard.SetText(textBoxAESKEY.Text);
            AlertHelper.TipsInfo("复制成功");
        }
        /**
        @fn         buttonAESKeyConfirm_Click
        @param[in]  sender 按键对象
        @param[in]  e      参数
        @brief      buttonAESKeyConfirm_Click
        @details    使用该 Key
        **/
        private void buttonAESKeyConfirm_Click(object sender, System.EventArgs e)
        {
            // Applies the byte array, not the text box; the clone keeps later Random clicks from
            // changing the configured key.
            DfuConfig.AESCryptoKey = (byte[])AESKEY.Clone();
        }

        /**
        @fn         buttonAESIVGenerate_Click
        @param[in]  sender 按键对象
        @param[in]  e      参数
        @brief      buttonAESIVGenerate_Click
        @details    生成随机数 IV
        **/
        private void buttonAESIVGenerate_Click(object sender, EventArgs e)
        {
            RandomNumberGenerator rd = RandomNumberGenerator.Create();
            // Same generation rules as the key: 16 bytes written in place, hex display or
            // printable characters 33..126.
            if (checkBoxIVHex.Checked)
            {
                for (int i = 0; i < 16; i++)
                {
                    AESIV[i] = (byte)(NextSecure(rd, 0, 255));
                }
                textBoxAESIV.Text = UtilHelper.HexArray2Str(AESIV);
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    AESIV[i] = (byte)(NextSecure(rd, 33, 127));
                }
                textBoxAESIV.Text = System.Text.Encoding.UTF8.GetString(AESIV);
            }
            rd.Dispose();
        }

        private void buttonAESIVCopy_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(textBoxAESIV.Text);
            AlertHelper.TipsInfo("复制成功");
        }

        private void buttonAESIVConfirm_Click(object sender, EventArgs e)
        {
            // Clones the working IV into DfuConfig, so later generation here does not alter the
            // applied IV.
            DfuConfig.AESCryptoIV = (byte[])AESIV.Clone();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.checkBoxKeyHex = new System.Windows.Forms.CheckBox();
            this.buttonAESKeyGenerate = new System.Windows.Forms.Button();
            this.buttonAESKeyConfirm = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxAESKEY = new System.Windows.Forms.TextBox();
            this.buttonAESKEYCopy = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonAESIVCopy = new System.Windows.Forms.Button();
            this.textBoxAESIV = new System.Windows.Forms.TextBox();
            this.buttonAESIVGenerate = new System.Windows.Forms.Button();
            this.buttonAESIVConfirm = new System.Windows.Forms.Button();
            this.checkBoxIVHex = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxKeyHex
            // 
            this.checkBoxKeyHex.AutoSize = true;
            this.checkBoxKeyHex.Checked = true;
            this.checkBoxKeyHex.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxKeyHex.Location = new System.Drawing.Point(92, 34);
            this.checkBoxKeyHex.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkBoxKeyHex.Name = "checkBoxKeyHex";
            this.checkBoxKeyHex.Size = new System.Drawing.Size(49, 21);
            this.checkBoxKeyHex.TabIndex = 2;
            this.checkBoxKeyHex.Text = "Hex";
            this.checkBoxKeyHex.UseVisualStyleBackColor = true;
            // 
            // buttonAESKeyGenerate
            // 
            this.buttonAESKeyGenerate.Location = new System.Drawing.Point(148, 28);
            this.buttonAESKeyGenerate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonAESKeyGenerate.Name = "buttonAESKeyGenerate";
            this.buttonAESKeyGenerate.Size = new System.Drawing.Size(87, 33);
            this.buttonAESKeyGenerate.TabIndex = 3;
            this.buttonAESKeyGenerate.Text = "Random";
            this.buttonAESKeyGenerate.UseVisualStyleBackColor = true;
            this.buttonAESKeyGenerate.Click += new System.EventHandler(this.buttonAESKeyGenerate_Click);
            // 
            // buttonAESKeyConfirm
            // 
            this.buttonAESKeyConfirm.Location = new System.Drawing.Point(559, 28);
            this.buttonAESKeyConfirm.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonAESKeyConfirm.Name = "buttonAESKeyConfirm";
            this.buttonAESKeyConfirm.Size = new System.Drawing.Size(87, 33);
            this.buttonAESKeyConfirm.TabIndex = 4;
            this.buttonAESKeyConfirm.Text = "UseThisKey";
            this.buttonAESKeyConfirm.UseVisualStyleBackColor = true;
            this.buttonAESKeyConfirm.Click += new System.EventHandler(this.buttonAESKeyConfirm_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonAESKEYCopy);
            this.groupBox1.Controls.Add(this.textBoxAESKEY);
            this.groupBox1.Controls.Add(this.buttonAESKeyGenerate);
            this.groupBox1.Controls.Add(this.buttonAESKeyConfirm);
            this.groupBox1.Controls.Add(this.checkBoxKeyHex);
            this.groupBox1.Location = new System.Drawing.Point(12, 4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox1.Size = new System.Drawing.Size(653, 105);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "AES 128bits Key";
            // 
            // textBoxAESKEY
            // 
            this.textBoxAESKEY.Location = new System.Drawing.Point(12, 71);
            this.textBoxAESKEY.Name = "textBoxAESKEY";
            this.textBoxAESKEY.Size = new System.Drawing.Size(634, 23);
            this.textBoxAESKEY.TabIndex = 5;
            // 
            // buttonAESKEYCopy
            // 
            this.buttonAESKEYCopy.Location = new System.Drawing.Point(454, 28);
            this.buttonAESKEYCopy.Name = "buttonAESKEYCopy";
            this.buttonAESKEYCopy.Size = new System.Drawing.Size(87, 33);
            this.buttonAESKEYCopy.TabIndex = 6;
            this.buttonAESKEYCopy.Text = "Copy";
            this.buttonAESKEYCopy.UseVisualStyleBackColor = true;
            this.buttonAESKEYCopy.Click += new System.EventHandler(this.buttonAESKEYCopy_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonAESIVCopy);
            this.groupBox2.Controls.Add(this.textBoxAESIV);
            this.groupBox2.Controls.Add(this.buttonAESIVGenerate);
            this.groupBox2.Controls.Add(this.buttonAESIVConfirm);
            this.groupBox2.Controls.Add(this.checkBoxIVHex);
            this.groupBox2.Location = new System.Drawing.Point(12, 117);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(653, 105);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "AES 128bits Init-Vector";
            // 
            // buttonAESIVCopy
            // 
            this.buttonAESIVCopy.Location = new System.Drawing.Point(454, 28);
            this.buttonAESIVCopy.Name = "buttonAESIVCopy";
            this.buttonAESIVCopy.Size = new System.Drawing.Size(87, 33);
            this.buttonAESIVCopy.TabIndex = 6;
            this.buttonAESIVCopy.Text = "Copy";
            this.buttonAESIVCopy.UseVisualStyleBackColor = true;
            this.buttonAESIVCopy.Click += new System.EventHandler(this.buttonAESIVCopy_Click);
            // 
            // textBoxAESIV
            // 
            this.textBoxAESIV.Location = new System.Drawing.Point(12, 71);
            this.textBoxAESIV.Name = "textBoxAESIV";
            this.textBoxAESIV.Size = new System.Drawing.Size(634, 23);
            this.textBoxAESIV.TabIndex = 5;
            // 
            // buttonAESIVGenerate
            // 
            this.buttonAESIVGenerate.Location = new System.Drawing.Point(148, 28);
            this.buttonAESIVGenerate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonAESIVGenerate.Name = "buttonAESIVGenerate";
            this.buttonAESIVGenerate.Size = new System.Drawing.Size(87, 33);
            this.buttonAESIVGenerate.TabIndex = 3;
            this.buttonAESIVGenerate.Text = "Random";
            this.buttonAESIVGenerate.UseVisualStyleBackColor = true;
            this.buttonAESIVGenerate.Click += new System.EventHandler(this.buttonAESIVGenerate_Click);
            // 
            // buttonAESIVConfirm
            // 
            this.buttonAESIVConfirm.Location = new System.Drawing.Point(559, 28);
            this.buttonAESIVConfirm.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonAESIVConfirm.Name = "buttonAESIVConfirm";
            this.buttonAESIVConfirm.Size = new System.Drawing.Size(87, 33);
            this.buttonAESIVConfirm.TabIndex = 4;
            this.buttonAESIVConfirm.Text = "UseThisKey";
            this.buttonAESIVConfirm.UseVisualStyleBackColor = true;
            this.buttonAESIVConfirm.Click += new System.EventHandler(this.buttonAESIVConfirm_Click);
            // 
            // checkBoxIVHex
            // 
            this.checkBoxIVHex.AutoSize = true;
            this.checkBoxIVHex.Checked = true;
            this.checkBoxIVHex.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxIVHex.Location = new System.Drawing.Point(92, 34);
            this.checkBoxIVHex.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkBoxIVHex.Name = "checkBoxIVHex";
            this.checkBoxIVHex.Size = new System.Drawing.Size(49, 21);
            this.checkBoxIVHex.TabIndex = 2;
            this.checkBoxIVHex.Text = "Hex";
            this.checkBoxIVHex.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(12, 226);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(376, 57);
            this.label1.TabIndex = 7;
            this.label1.Text = "修改AES时，Bootloader中的KEY&IV也需要对应修改\r\n否则升级过程中，Bootloader解密无法得到正确的数据。" +
    "\r\n删除目录下配置文件，重新保存则生成默认AES KEY和IV。";
            // 
            // AESView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(673, 292);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "AESView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AES Keys & IV Generator";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
