/*
 * Shows a ZXing bit matrix as a barcode image and lets the user save it as a PNG. Init renders the
 * matrix in mMatrix to a System.Drawing bitmap through convertMatrixToImage, then copies it into a
 * WPF BitmapImage for QRCodeImage. Saving renders the matrix again, copies the pixels straight
 * into a BitmapSource and writes it with a PNG encoder to the chosen file. The parameterless
 * constructor leaves mMatrix null, so nothing is shown and saving does nothing.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;
using SolriFen.Helpers;
using SolriFen.Properties;
using ObleRia.Core;


namespace ObleRia.Forms
{
    /// <summary>
    /// Логика взаимодействия для QRBarcodeForm.xaml
    /// </summary>
    public partial class QRBarcodeForm : Window
    {
        /// <summary>
        /// Set only by the second constructor; every render and save reads it, and null means there
        /// is nothing to draw.
        /// </summary>
        BitMatrix mMatrix;
        public QRBarcodeForm()
        {
            InitializeComponent();
            Init();
        }
        public QRBarcodeForm(BitMatrix mMatrix)
        {
            // Assigned before Init runs, since Init renders this matrix.
            this.mMatrix = mMatrix;
            InitializeComponent();
            Init();
        }
        BitmapImage BitmapToImageSource(Bitmap bitmap)//https://ru.stackoverflow.com/questions/666501/добавить-изображение-в-imagewpf-на-wpf-формах
        {
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                // OnLoad makes EndInit decode the whole stream at once, so the image stays valid
                // after the using block disposes the memory stream.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }
        public void Init()
        {
            // With no matrix the conversion gives null and no image is shown. The drawing bitmap
            // is released once copied.
            using (System.Drawing.Bitmap image = convertMatrixToImage())
                QRCodeImage.Source = image == null ? null : BitmapToImageSource(image);
        }
        /// <summary>
        /// Returns null instead of throwing: a null mMatrix or a failed render ends in the catch,
        /// which prints and logs the error.
        /// </summary>
        public System.Drawing.Bitmap convertMatrixToImage()
        {
            try
            {
                int width = mMatrix.Width, height = mMatrix.Height;

                ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter();//https://www.codeproject.com/Tips/1118457/Csharp-QR-Code-Generator

                return writer.Write(mMatrix);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Utils.SaveError("App", MethodInfo.GetCurrentMethod().Name, ex.Message);
                return null;
            }

        }
        public BitmapSource ConvertToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            // Locks the pixels read-only and passes the raw buffer to BitmapSource.Create, which
            // copies it, so the lock can be released right after. The buffer size is stride times
            // height, e.g. 4 rows of stride 12 give 48 bytes.
            System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
            System.Windows.Media.Imaging.BitmapSource source = System.Windows.Media.Imaging.BitmapSource.Create(data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, System.Windows.Media.PixelFormats.Bgr24, null, data.Scan0, data.Stride * data.Height, data.Stride);
            bitmap.UnlockBits(data);
            return source;
        }

        private void btnSaveQR_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.FileName = "";
            sfd.Filter = "Png Image|*.png";
            // Without a matrix there is no code to save.
            if (mMatrix != null && sfd.ShowDialog() == true)
            {
                // render the image
                System.Windows.Media.Imaging.PngBitmapEncoder pngimage = new System.Windows.Media.Imaging.PngBitmapEncoder();
                using (System.Drawing.Bitmap image = convertMatrixToImage())
                    pngimage.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(ConvertToBitmapSource(image)));
                using (Stream stm = sfd.OpenFile())
                {
                    pngimage.Save(stm);
                }
            }
        }
    }
}
