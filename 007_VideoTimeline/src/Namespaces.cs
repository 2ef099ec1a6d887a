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
namespace VideoTimeline.WinForms { }
namespace DirectShowLib { }
namespace VideoTimeline.Html5Canvas { }

// Namespaces of the 004 library (Lorbefen.BrimeNia) that 007's using lines name and that 004 does
// not declare. 007 takes no type from them; the empty declarations let the using lines resolve.
namespace Lorbefen.BrimeNia.WinForms.Actions { }
namespace Lorbefen.BrimeNia.WinForms.Api { }
namespace Lorbefen.BrimeNia.WinForms.Extensions { }
namespace Lorbefen.BrimeNia.WinForms.Forms { }
namespace Lorbefen.BrimeNia.WinForms.Graphics { }
namespace Lorbefen.BrimeNia.WinForms.Layers { }
namespace Lorbefen.BrimeNia.WinForms.Map { }
namespace Lorbefen.BrimeNia.WinForms.TypeEditors { }
namespace Lorbefen.BrimeNia.Symbology { }
namespace Lorbefen.BrimeNia.VectorRender { }
namespace Lorbefen.BrimeNia.Core.Serialize { }
namespace Lorbefen.BrimeNia.Core.Projections { }
namespace Lorbefen.Tools.String { }
