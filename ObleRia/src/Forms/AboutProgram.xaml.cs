/*
 * Shows the program version in the about window, after the word "Версия ".
 */
using System.Windows;

namespace ObleRia.Forms
{
    public partial class AboutProgram : Window
    {
        public AboutProgram()
        {
            InitializeComponent();
            tbVersion.Text = "Версия " + SolriFen.Core.Constants.GetCurrentProgramVersion();
        }
    }
}
