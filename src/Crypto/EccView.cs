/*
 * Edits a 32-byte ECC private key, derives its 64-byte public key through the native
 * CppDLL.uEccComputePublicKey call, and lets the user apply the private key or copy the public
 * key. The private key rich text box drives the flow: its TextChanged handler parses the text as
 * hex or as raw characters according to the Hex checkbox, pads or cuts it to 32 bytes, stores it
 * in ECCPK, mirrors it in the read-only box and refreshes the public key. The Random button either
 * sets these fields itself in hex mode or writes characters into the rich text box so the handler
 * does the work. ECCPK reaches DfuConfig only through the Use This PK button.
 */
using System;
using System.Drawing;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using HexTools.Utilities;
using HexTools.DFU;
using HexTools.DLL;

namespace HexTools.Crypto
{
    /// <summary>
    /// ECC 密钥生成窗体。
    /// </summary>
    public class ECCView : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button buttonSigCompute;
        private System.Windows.Forms.RichTextBox richTextBoxPublicKey;
        private System.Windows.Forms.RichTextBox richTextBoxPrivateKey;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxPrivateHex;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxPrivateKey;
        private System.Windows.Forms.Button buttonRandom;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonCopy;
        private System.Windows.Forms.Button buttonUsePK;
        /// <summary>
        /// Private key applied by Use This PK; each path assigns a fresh array here instead of
        /// writing into the old one, so an array already handed to DfuConfig is not changed
        /// afterwards.
        /// </summary>
        byte[] ECCPK = new byte[32];
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ECCView()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        private void ECCView_Load(object sender, EventArgs e)
        {
            // Subscribing before assigning the text makes this first assignment run the handler,
            // so the public key for the configured private key is shown as soon as the form loads.
            richTextBoxPrivateKey.TextChanged += new EventHandler(RichTextBoxPrivateKey_TextChanged);
            richTextBoxPrivateKey.Text = UtilHelper.HexArray2HexStr(DfuConfig.uECCPrivKey);
        }

        private void RichTextBoxPrivateKey_TextChanged(object sender,EventArgs e)
        {
            int PrivKeySize = 32;
            byte[] pubKey = new byte[64];
            // Starts zero-filled: input shorter than 32 bytes keeps trailing zeros and longer
            // input is cut at 32. Example: text parsed into 2 bytes gives those 2 bytes followed
            // by 30 zero bytes.
            byte[] privKey = new byte[32];
            if (checkBoxPrivateHex.Checked)
            {
                string content = richTextBoxPrivateKey.Text;
                // Strips the 0x prefixes, commas, tabs and line breaks of C array style text so a
                // pasted initialiser list can be parsed; spaces are not removed.
                content = content.Replace("0x", "");
                content = content.Replace(",", "");
                content = content.Replace("\n", "");
                content = content.Replace("\t", "");
                content = content.Replace("\r", "");
                byte[] arr = UtilHelper.HexStrToArray(content);
                // Unparsable text returns early, leaving ECCPK and both output boxes as they were.
                if (arr == null)
                    return;
                if (arr.Length > 32)
                    PrivKeySize = 32;
                else
                    PrivKeySize = arr.Length;
                Array.Copy(arr, privKey, PrivKeySize);
                ECCPK = privKey;
                textBoxPrivateKey.Text = UtilHelper.HexArray2Str(privKey);
                // The native call fills pubKey; on failure the public key box is emptied so no key
                // from earlier input remains to be copied.
                if (CppDLL.uEccComputePublicKey(privKey, pubKey))
                {
                    richTextBoxPublicKey.Text = UtilHelper.HexArray2Str(pubKey);
                }
                else
                {
                    richTextBoxPublicKey.Text = string.Empty;
                }
            }
            else
            {
                // Character mode takes the bytes of the text as typed, with the same 32-byte pad
                // or cut.
                byte[] arr = UtilHelper.StrToByteArray(richTextBoxPrivateKey.Text);
                if (arr == null)
                    return;
                if (arr.Length > 32)
                    PrivKeySize = 32;
                else
                    PrivKeySize = arr.Length;
                Array.Copy(arr, privKey, PrivKeySize);
                ECCPK = privKey;
                textBoxPrivateKey.Text = UtilHelper.HexArray2Str(privKey);
                if (CppDLL.uEccComputePublicKey(privKey, pubKey))
                {
                    richTextBoxPublicKey.Text = UtilHelper.HexArray2Str(pubKey);
                }
                else
                {
                    richTextBoxPublicKey.Text = string.Empty;
                }
            }
        }

        private static int NextSecure(RandomNumberGenerator rng, int minValue, int maxValue)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            uint value = BitConverter.ToUInt32(buffer, 0);
            // Returns a value in [minValue, maxValue) by taking four generator bytes modulo the
            // range width. Example with 0 and 255: value 600 gives 600 % 255 = 90.
            return minValue + (int)(value % (uint)(maxValue - minValue));
        }

        private void ButtonRandom_Click(object sender, EventArgs e)
        {
            byte[] pubKey = new byte[64];
            // Hex mode never touches the rich text box, so TextChanged does not run; ECCPK and the
            // read-only box are set here, and if the native call fails the public key box keeps
            // its previous text.
            if (checkBoxPrivateHex.Checked)
            {
                RandomNumberGenerator rd = RandomNumberGenerator.Create();
                byte[] key = new byte[32];
                for (int i = 0; i < 32; i++)
                {
                    key[i] = (byte)(NextSecure(rd, 0, 255));
                }
                rd.Dispose();
                ECCPK = key;
                textBoxPrivateKey.Text = UtilHelper.HexArray2Str(key);
                if (CppDLL.uEccComputePublicKey(key, pubKey))
                {
                    richTextBoxPublicKey.Text = UtilHelper.HexArray2Str(pubKey);
                }
            }
            else
            {
                RandomNumberGenerator rd = RandomNumberGenerator.Create();
                byte[] key = new byte[32];
                for (int i = 0; i < 32; i++)
                {
                    // Bytes 32..126 are printable ASCII including space, so the decoded string has
                    // one character per byte. Assigning it raises TextChanged, whose character
                    // branch sets ECCPK and the read-only box, and the public key is then computed
                    // again below.
                    key[i] = (byte)(NextSecure(rd, 32, 127));
                }
                rd.Dispose();
                richTextBoxPrivateKey.Text = System.Text.Encoding.UTF8.GetString(key);
                if (CppDLL.uEccComputePublicKey(key, pubKey))
                {
                    richTextBoxPublicKey.Text = UtilHelper.HexArray2Str(pubKey);
                }
            }
        }

        private void ButtonUsePK_Click(object sender, EventArgs e)
        {
            // Assigns the array itself, so DfuConfig holds the key at once; the message tells the
            // user to save through File->Save to keep it for later runs.
            DfuConfig.uECCPrivKey = ECCPK;
            AlertHelper.TipsInfo("更新私钥成功，如需要下次使用请退出工具后选择【File->Save】");
        }

        private void ButtonCopy_Click(object sender, EventArgs e)
        {
            // Copies the public key box exactly as shown, in the text form produced by
            // HexArray2Str.
            Clipboard.SetText(richTextBoxPublicKey.Text);
            AlertHelper.TipsInfo("复制成功，请将【公钥】拷贝到【需要签名验证工程】");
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
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonRandom = new System.Windows.Forms.Button();
            this.textBoxPrivateKey = new System.Windows.Forms.TextBox();
            this.buttonSigCompute = new System.Windows.Forms.Button();
            this.richTextBoxPublicKey = new System.Windows.Forms.RichTextBox();
            this.richTextBoxPrivateKey = new System.Windows.Forms.RichTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxPrivateHex = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonCopy = new System.Windows.Forms.Button();
            this.buttonUsePK = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonUsePK);
            this.groupBox2.Controls.Add(this.buttonCopy);
            this.groupBox2.Controls.Add(this.buttonRandom);
            this.groupBox2.Controls.Add(this.textBoxPrivateKey);
            this.groupBox2.Controls.Add(this.buttonSigCompute);
            this.groupBox2.Controls.Add(this.richTextBoxPublicKey);
            this.groupBox2.Controls.Add(this.richTextBoxPrivateKey);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.checkBoxPrivateHex);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(14, 17);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.groupBox2.Size = new System.Drawing.Size(757, 344);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "数字签名";
            // 
            // buttonRandom
            // 
            this.buttonRandom.Location = new System.Drawing.Point(167, 17);
            this.buttonRandom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonRandom.Name = "buttonRandom";
            this.buttonRandom.Size = new System.Drawing.Size(87, 33);
            this.buttonRandom.TabIndex = 9;
            this.buttonRandom.Text = "Random";
            this.buttonRandom.UseVisualStyleBackColor = true;
            this.buttonRandom.Click += new System.EventHandler(this.ButtonRandom_Click);
            // 
            // textBoxPrivateKey
            // 
            this.textBoxPrivateKey.Location = new System.Drawing.Point(9, 118);
            this.textBoxPrivateKey.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBoxPrivateKey.Name = "textBoxPrivateKey";
            this.textBoxPrivateKey.ReadOnly = true;
            this.textBoxPrivateKey.Size = new System.Drawing.Size(741, 23);
            this.textBoxPrivateKey.TabIndex = 8;
            // 
            // buttonSigCompute
            // 
            this.buttonSigCompute.Location = new System.Drawing.Point(111, 194);
            this.buttonSigCompute.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonSigCompute.Name = "buttonSigCompute";
            this.buttonSigCompute.Size = new System.Drawing.Size(87, 33);
            this.buttonSigCompute.TabIndex = 7;
            this.buttonSigCompute.Text = "计算";
            this.buttonSigCompute.UseVisualStyleBackColor = true;
            // 
            // richTextBoxPublicKey
            // 
            this.richTextBoxPublicKey.Location = new System.Drawing.Point(7, 235);
            this.richTextBoxPublicKey.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.richTextBoxPublicKey.Name = "richTextBoxPublicKey";
            this.richTextBoxPublicKey.Size = new System.Drawing.Size(743, 99);
            this.richTextBoxPublicKey.TabIndex = 6;
            this.richTextBoxPublicKey.Text = "line0\nline1\nline2\nline3";
            // 
            // richTextBoxPrivateKey
            // 
            this.richTextBoxPrivateKey.Location = new System.Drawing.Point(9, 54);
            this.richTextBoxPrivateKey.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.richTextBoxPrivateKey.Name = "richTextBoxPrivateKey";
            this.richTextBoxPrivateKey.Size = new System.Drawing.Size(741, 54);
            this.richTextBoxPrivateKey.TabIndex = 5;
            this.richTextBoxPrivateKey.Text = "line0\nline1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 200);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(85, 17);
            this.label2.TabIndex = 4;
            this.label2.Text = "公钥(64bytes)";
            // 
            // checkBoxPrivateHex
            // 
            this.checkBoxPrivateHex.AutoSize = true;
            this.checkBoxPrivateHex.Checked = true;
            this.checkBoxPrivateHex.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPrivateHex.Location = new System.Drawing.Point(111, 23);
            this.checkBoxPrivateHex.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.checkBoxPrivateHex.Name = "checkBoxPrivateHex";
            this.checkBoxPrivateHex.Size = new System.Drawing.Size(49, 21);
            this.checkBoxPrivateHex.TabIndex = 3;
            this.checkBoxPrivateHex.Text = "Hex";
            this.checkBoxPrivateHex.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "私钥(32bytes)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(15, 368);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(233, 57);
            this.label3.TabIndex = 3;
            this.label3.Text = "ECC 用于签名。\r\n私钥只用于进行签名时使用\r\n公钥用于接收设备端进行签名验证。";
            // 
            // buttonCopy
            // 
            this.buttonCopy.Location = new System.Drawing.Point(663, 194);
            this.buttonCopy.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonCopy.Name = "buttonCopy";
            this.buttonCopy.Size = new System.Drawing.Size(87, 33);
            this.buttonCopy.TabIndex = 10;
            this.buttonCopy.Text = "Copy";
            this.buttonCopy.UseVisualStyleBackColor = true;
            this.buttonCopy.Click += new System.EventHandler(this.ButtonCopy_Click);
            // 
            // buttonUsePK
            // 
            this.buttonUsePK.Location = new System.Drawing.Point(663, 16);
            this.buttonUsePK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.buttonUsePK.Name = "buttonUsePK";
            this.buttonUsePK.Size = new System.Drawing.Size(87, 33);
            this.buttonUsePK.TabIndex = 11;
            this.buttonUsePK.Text = "Use This PK";
            this.buttonUsePK.UseVisualStyleBackColor = true;
            this.buttonUsePK.Click += new System.EventHandler(this.ButtonUsePK_Click);
            // 
            // ECCView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(776, 435);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox2);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ECCView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ECC PK Generator Tool v1.0";
            this.Load += new System.EventHandler(this.ECCView_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
