// Namespaces the start files name in using lines (LauncherProgram.cs, Enums.cs, Frm_CreateHtml5CanvasMarketing.EnterDialog.cs) whose classes no
// file uses: declared here so the usings resolve. VideoTimeline.Classes.Defaults is only aliased.
namespace Controller { class NamespaceHolder { } }
namespace MapPrimitives { class NamespaceHolder { } }
namespace MarketingBO.Objects { class NamespaceHolder { } }
namespace VideoTimeline.Classes { static class Defaults { } }
namespace VideoTimeline.Imaging { class NamespaceHolder { } }
namespace VideoTimeline.MediaDraw.Core { class NamespaceHolder { } }
