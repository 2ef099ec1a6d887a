/*
 * User control that shows a message above a progress bar. The second constructor sets the bar's
 * range from zero to maximum and clamps the value into it.
 */
using System.Windows.Forms;

namespace Shared
{
    internal partial class ProgressPanel : UserControl
    {
        private Label messageLabel;

        internal ProgressPanel()
        {
            InitializeComponent();
        }

        internal ProgressPanel(string message, int value, int maximum)
            : this()
        {
            // Clamping keeps Value inside the bar's range. For example, a value of 12 with maximum
            // 10 shows 10, and -3 shows 0.
            if (value > maximum) value = maximum;
            if (value < 0) value = 0;

            this.messageLabel.Text = message;

            this.progressBar.Minimum = 0;
            this.progressBar.Maximum = maximum;
            this.progressBar.Value = value;
        }
    }
}
