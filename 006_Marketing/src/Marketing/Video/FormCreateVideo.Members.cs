using System;

namespace Marketing.Video
{
    // A member of FormCreateVideo that its designer code wires.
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
