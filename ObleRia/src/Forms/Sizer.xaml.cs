/*
 * Empty constructor for the partial Sizer class; it runs no initialization.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ObleRia.Forms
{
    public partial class Sizer
    {
        public Sizer()
        {
        }
    }
}
