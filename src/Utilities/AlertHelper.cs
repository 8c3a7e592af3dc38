/*
 * Wraps MessageBox.Show in two modal OK-only boxes: one with the error icon, one with the
 * information icon, each with a fixed Chinese caption.
 */
using System.Windows.Forms;

namespace HexTools.Utilities
{
    class AlertHelper
    {
        public static void ErrorInfo(string text)
        {
            MessageBox.Show(text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void TipsInfo(string text)
        {
            MessageBox.Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
