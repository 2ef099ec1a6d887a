// Namespaces Frm_CreateHtml5CanvasMarketing.2.cs names in using lines and takes no type from:
// declared here so the usings resolve.
namespace VideoTimeline.Imaging { }
namespace VideoTimeline.MediaDraw.Core { }
