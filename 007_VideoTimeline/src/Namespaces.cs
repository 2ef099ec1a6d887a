// Namespaces that using lines of 007's files name and that hold none of the types 007 uses.
// (VideoTimeline.Utils is not declared: as a namespace it would hide the Engine.Utils class
// that files under VideoTimeline.* reach as Utils.)
namespace VideoTimeline.Animator { }
namespace VideoTimeline.Base.Forms { }
namespace VideoTimeline.Encoders { }
namespace VideoTimeline.Engine.Components { }
namespace VideoTimeline.Engine.Editor { }
namespace VideoTimeline.FlintSharp.Core { }
namespace VideoTimeline.FlintSharp.EmittersPresentation { }
namespace VideoTimeline.FlintSharp.Instances { }
namespace VideoTimeline.FlintSharp.ProgramClasses { }
namespace VideoTimeline.Lang { }
namespace VideoTimeline.Managers { }
namespace VideoTimeline.Media { }
namespace VideoTimeline.MediaCompiler { }
namespace VideoTimeline.MediaDraw.CustomEditors { }
namespace VideoTimeline.MediaDraw.Dialogs { }
namespace VideoTimeline.MediaDraw.DrawObjects { }
namespace VideoTimeline.MediaDraw.Forms { }
namespace VideoTimeline.MediaDraw.Interfaces { }
namespace VideoTimeline.MediaDraw.MediaInfos { }
namespace VideoTimeline.MediaDraw.Nodes { }
namespace VideoTimeline.MediaDraw.Particles { }
namespace VideoTimeline.MediaDraw.Shapes.AnnotationProperties { }
namespace VideoTimeline.MediaDraw.Tools { }
namespace VideoTimeline.MediaDraw.ViewElements { }
namespace VideoTimeline.MediaEncoder { }
namespace VideoTimeline.PostEffects { }
namespace VideoTimeline.Properties { }
namespace VideoTimeline.Service.BrimeNiaService { }
namespace VideoTimeline.Timeline.ShapesTimeline { }
namespace VideoTimeline.Util { }
namespace VideoTimeline.WinForms { }
namespace DirectShowLib { }
