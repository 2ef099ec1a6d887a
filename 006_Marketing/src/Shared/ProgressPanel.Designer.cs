namespace Shared
{
    internal partial class ProgressPanel
    {
        private System.Windows.Forms.ProgressBar progressBar;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.messageLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.messageLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.messageLabel.Location = new System.Drawing.Point(9, 10);
            this.messageLabel.Name = "label1";
            this.messageLabel.Size = new System.Drawing.Size(179, 34);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "label1";
            this.messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(9, 45);
            this.progressBar.Name = "progressBar1";
            this.progressBar.Size = new System.Drawing.Size(179, 20);
            this.progressBar.TabIndex = 1;
            // 
            // ControlOWV08
            // 
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.messageLabel);
            this.Name = "ControlOWV08";
            this.Size = new System.Drawing.Size(201, 78);
            this.ResumeLayout(false);

        }
    }
}
