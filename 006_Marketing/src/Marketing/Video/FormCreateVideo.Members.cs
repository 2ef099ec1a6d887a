using System;

namespace Marketing.Video
{
    // A member of FormCreateVideo that its designer code wires and no file of the first commit holds.
    public partial class FormCreateVideo
    {
        /// <summary>The Close button: stops a render that is still running, then closes the wizard.</summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            CancelRender();
            Close();
        }
    }
}
