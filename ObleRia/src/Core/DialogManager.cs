/*
 * Static helpers that show Windows Forms message boxes and a QR code window for the settings
 * panels. The message box calls block until the user answers. The yes/no variants turn the answer
 * into a bool, and openQRForm encodes text with ZXing before showing it modally.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Threading;
using ZXing;

namespace ObleRia.Core
{
    /// <summary>
    /// Вспомогательный класс для показа и обработки диалогов
    /// </summary>
    public class DialogManager
    {
        public static void ShowMessage(String title, String message)
        {
            MessageBox.Show(message, title != null ? title : "Внимание", MessageBoxButtons.OK);
        }

        public static void ShowMessage(String title, String message, int timeoutSeconds)
        {
            // A zero-size form is created to own the message box; the delayed task below closes
            // this form rather than the box itself.
            Form form = new Form() { Size = new System.Drawing.Size(0, 0) };

            // FromCurrentSynchronizationContext runs the close on the calling UI thread and throws
            // if the caller has no synchronization context; with timeoutSeconds 5 the close is
            // queued five seconds from here.
            System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(timeoutSeconds)).ContinueWith(t => { form.Close(); }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            MessageBox.Show(form, message, title != null ? title : "Внимание");
        }

        public static void ShowError(String message)
        {
            MessageBox.Show(message, "Ошибка", MessageBoxButtons.OK);
        }

        public static void ShowError(String message, String details)
        {
            // Here message becomes the window caption and details the body, as in CloseAppDialog.
            MessageBox.Show(details, message, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Returns true only for Yes, so callers can act on the answer.
        /// </summary>
        public static bool CloseAppDialog(String message, String details)
        {
            return MessageBox.Show(details, message, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        public static void showYesNoDialog(string message)
        {

        }

        public static bool showYesNoDialog(string title, string message)
        {
            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == System.Windows.Forms.DialogResult.Yes)
                return true;
            else
                return false;
        }

        public static void openQRForm(string text)
        {
            var writer = new ZXing.QrCode.QRCodeWriter();
            var hints = new System.Collections.Generic.Dictionary<ZXing.EncodeHintType, object>();
            hints.Add(EncodeHintType.CHARACTER_SET, "utf-8");
            var form = new ObleRia.Forms.QRBarcodeForm(writer.encode(text, ZXing.BarcodeFormat.QR_CODE, 320, 320, hints));
            form.ShowDialog();
        }
    }
}
