/*
 * Renders one frame of a transition from one image to another onto a drawing image supplied by the
 * caller, using an effect chosen at construction. The constructor opens a Graphics on that image,
 * builds a tiling TextureBrush of the incoming image for the effects that reveal it by filling
 * shapes, and paints the outgoing image as the first frame. Each Update call turns elapsed time
 * into a frame number and a percentage from 0 to 100, then hands off to one private routine per
 * family of effects, which draws over whatever the surface already holds. Several routines also
 * keep a step counter, angles or offsets in fields between calls, so one instance serves a single
 * run of the transition. Dispose frees the Graphics objects, brush and matrix, while the three
 * images stay with the caller.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VideoTimeline.MediaDraw;
using VideoTimeline.MediaDraw.EventsDef;

namespace VideoTimeline.Transitions
{
    /// <summary>
    /// Implements IDisposable because it creates GDI+ objects (Graphics, TextureBrush, Matrix) that
    /// DisposeObjects releases; a finalizer calls the same release path if Dispose is not called.
    /// </summary>
    public class ImageTransitionEffects : IDisposable
    {
        /// <summary>
        /// Main drawing context on _ImgDibujar, opened once in InstanciateObjects with antialiasing
        /// and bicubic interpolation; effects change its clip and transform and leave them set for
        /// the next call.
        /// </summary>
        Graphics _Graphics;

        Color _Color = System.Drawing.Color.Transparent;
        /// <summary>
        /// _ImageA is the outgoing picture, painted as the starting frame, and _ImageB the incoming
        /// one that each effect reveals; _ImgDibujar is the surface all drawing lands on. Rodar
        /// turns _ImageB in place and turns it back when it finishes.
        /// </summary>
        Image _ImageA, _ImageB;
        Image _ImgDibujar;
        /// <summary>
        /// Its initializer value is what ValidateSpeed falls back to for a non-positive speed;
        /// Circulos_Fuera also compares _Contador against _Speed + 1.
        /// </summary>
        int _Speed = 20;
        TextureBrush _PatternBrush;
        /// <summary>
        /// Taken from _ImageA; most effects lay out their shapes in this size, so where the sizes
        /// differ _ImageB is scaled or tiled against _ImageA's dimensions.
        /// </summary>
        float _ImageWidth, _ImageHeight;
        TransEffects _Effect = TransEffects.None;
        /// <summary>
        /// Per-run state shared by the step-based effects: the current angle, a translation or
        /// pixel offset, and a growth factor whose meaning depends on the effect;
        /// InstanciateObjects zeroes them and each effect sets its own start values.
        /// </summary>
        float _AnguloGiro, _xAumentaPos, _yAumentaPos, _Aumento;
        /// <summary>
        /// _Contador counts the steps already drawn by the frame-stepping effects and persists
        /// across Update calls; _CurrentFrame and _TotalFrames are recomputed by every Update.
        /// </summary>
        int _Interval, _CurrentFrame, _Contador = 0, _TotalFrames;
        TimeSpan _TransitionDuration;
        double _Fps;
        bool disposed = false;
        /// <summary>
        /// Division counts: Blinds and Checker cut the image into this many strips or cells, and
        /// Spiral uses _nHDivs as its number of turns.
        /// </summary>
        int _nHDivs = 3, _nVDivs = 3;
        float _FadeOpacity = 0f;

        /// <summary>
        /// Speed is clamped first, then _Interval is the duration split by it: 2000 ms at speed 20
        /// gives 100 ms. Width and height are read from imageA, so imageA must not be null, and
        /// InstanciateObjects must run last because it draws with the fields set here.
        /// </summary>
        public ImageTransitionEffects(TransEffects effect, Image imageA, Image imageB, Image imgDibujar, int speed, TimeSpan duration, double fps)
        {
            _Effect = effect;
            _ImageA = imageA;
            _ImageB = imageB;
            // At this point _Speed still holds its initializer of 20, which is what ValidateSpeed
            // returns for zero or negative input.
            _Speed = ValidateSpeed(speed);
            _Interval = (int)(duration.TotalMilliseconds / _Speed);
            _TransitionDuration = duration;
            _Fps = fps;
            _ImageWidth = _ImageA.Width; _ImageHeight = _ImageA.Height;
            _ImgDibujar = imgDibujar;
            _CurrentPercentage = 0f;
            _CurrentFrame = 0;

            InstanciateObjects();
        }
        /// <summary>
        /// Prepares the surface for the first frame: opens the Graphics, creates the brush when the
        /// effect needs one, paints _ImageA across the whole surface and resets the shared per-run
        /// state.
        /// </summary>
        private void InstanciateObjects()
        {
            _Graphics = Graphics.FromImage(_ImgDibujar);
            _Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            _Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

            // The listed effects draw _ImageB with DrawImage, clipping or filters rather than by
            // filling with the brush, so no brush is made for them here; RollLowerRight and
            // RollUpperRight are listed too because Rodar builds their brush only after turning
            // _ImageB.
            switch (_Effect)
            {
                case TransEffects.Fade:
                case TransEffects.Iris:
                case TransEffects.Spin:
                case TransEffects.Blinds:
                case TransEffects.BarnDoor:
                case TransEffects.CheckerBoard:
                case TransEffects.StretchCenter:
                case TransEffects.StretchLowerRight:
                case TransEffects.StretchLowerLeft:
                case TransEffects.StretchUpperRight:
                case TransEffects.StretchUpperLeft:
                case TransEffects.TurnFromCenter:
                case TransEffects.TurnSpiralDown:
                case TransEffects.TurnSpiralUp:
                case TransEffects.RollLowerRight:
                case TransEffects.RollUpperRight:
                case TransEffects.Pixelate:
                case TransEffects.Swirl:
                    break;
                default:
                    IniTextureBrush();
                    break;
            }
            // Scaled to the full size of _ImgDibujar, so effects that never redraw _ImageA, such
            // as the split, slide and circle effects, paint over this starting frame.
            _Graphics.DrawImage(_ImageA, new Rectangle(0, 0, _ImgDibujar.Width, _ImgDibujar.Height));

            // Resets the counters so a fresh run starts from step zero whatever values the fields
            // held.
            _Contador = 0;
            _Aumento = 0;
            _AnguloGiro = 0;
            _xAumentaPos = 0;
            _yAumentaPos = 0;
        }
        /// <summary>
        /// Frees each lazily created GDI+ object and nulls it; the null checks matter because only
        /// the objects a given effect needed exist. The three images are not disposed here.
        /// </summary>
        private void DisposeObjects()
        {
            if (_Graphics != null)
            {
                _Graphics.Dispose();
                _Graphics = null;
            }
            if (_PatternBrush != null)
            {
                _PatternBrush.Dispose();
                _PatternBrush = null;
            }
            if (_Barrido_Gr2 != null)
            {
                _Barrido_Gr2.Dispose();
                _Barrido_Gr2 = null;
            }
            if (_matrix != null)
            {
                _matrix.Dispose();
                _matrix = null;
            }
            if (_EmpujaDivision_Gr2 != null)
            {
                _EmpujaDivision_Gr2.Dispose();
                _EmpujaDivision_Gr2 = null;
            }
        }
        /// <summary>
        /// Creates the brush only once; Rodar calls it after rotating _ImageB, so for the roll
        /// effects the brush is built from the turned pixels.
        /// </summary>
        private void IniTextureBrush()
        {
            if (_PatternBrush == null)
            {
                // A TextureBrush tiles the image from the world origin, so filling any shape with
                // it shows _ImageB's own pixels at their own positions; when the Graphics is
                // translated or rotated, the texture moves with the shape, which is how the slide,
                // sweep and roll effects carry _ImageB across the surface.
                _PatternBrush = new TextureBrush(_ImageB);
            }
        }

        /// <summary>
        /// Easing curve handed to MediaGlobals.GetPositionFromTransition to shape progress over the
        /// duration.
        /// </summary>
        EasingFunction _Easing = EasingFunction.EaseInOutSine;
        float _CurrentPercentage = 0;
        /// <summary>
        /// Draws the frame for elapsed time ts. Effects driven by the percentage depend only on
        /// this call, but the frame-stepping ones also read _Contador and other fields left by
        /// earlier calls, so their output depends on the sequence of calls made on this instance.
        /// </summary>
        public void Update(TimeSpan ts)
        {
            // A zero duration would make the frame count zero and the percentage a division by
            // zero; a zero elapsed time returns early and leaves the surface showing the starting
            // frame or the last drawing.
            if (_TransitionDuration.TotalSeconds == 0 || ts.TotalMilliseconds == 0) return;

            // The eased position is multiplied by the frame count below, so it is used as a
            // fraction of the transition.
            double position = MediaGlobals.GetPositionFromTransition(_Easing, ts.TotalMilliseconds, 0, 1, _TransitionDuration.TotalMilliseconds);
            // Worked example: 30 fps over 1.5 s gives 45 frames; a position of 0.4 gives frame 18,
            // and 18 / 45 × 100 = 40 percent.
            _TotalFrames = (int)Math.Round(_Fps * _TransitionDuration.TotalSeconds);
            _CurrentFrame = (int)Math.Round(position * _TotalFrames);
            _CurrentPercentage = ((float)_CurrentFrame / (float)_TotalFrames) * 100f;

            // A position beyond 1 would push the percentage above 100; the clamp keeps sizes,
            // angles and opacities at their full-transition values. _CurrentFrame itself is not
            // clamped.
            if (_CurrentPercentage > 100) { _CurrentPercentage = 100; }

            // Each effect maps to one routine; a value not listed here, such as None, leaves only
            // the starting frame drawn by InstanciateObjects.
            switch (_Effect)
            {
                case TransEffects.WipeRight:
                case TransEffects.WipeLeft:
                    Abanico(_Effect);
                    break;
                case TransEffects.Fade:
                    Aparecer();
                    break;
                case TransEffects.HorizontalBars:
                case TransEffects.VerticalBars:
                    Barras(_Effect);
                    break;
                case TransEffects.HorizontalSweep:
                case TransEffects.VerticalSweep:
                    Barrido(_Effect);
                    break;
                case TransEffects.CircleOut:
                    Circulos_Fuera();
                    break;
                case TransEffects.CircleIn:
                    Circulos_Dentro();
                    break;
                case TransEffects.GrowCenter:
                case TransEffects.GrowLowerRight:
                case TransEffects.GrowLowerLeft:
                case TransEffects.GrowUpperRight:
                case TransEffects.GrowUpperLeft:
                case TransEffects.StretchCenter:
                case TransEffects.StretchLowerRight:
                case TransEffects.StretchLowerLeft:
                case TransEffects.StretchUpperRight:
                case TransEffects.StretchUpperLeft:
                    Desplegar_Estirar(_Effect);
                    break;
                case TransEffects.Diagonal:
                    Diagonal();
                    break;
                case TransEffects.SplitHorizontalClose:
                case TransEffects.SplitHorizontalOpen:
                    DivisionH(_Effect);
                    break;
                case TransEffects.SplitVerticalClose:
                case TransEffects.SplitVerticalOpen:
                    DivisionV(_Effect);
                    break;
                case TransEffects.SlideDown:
                case TransEffects.SlideUp:
                case TransEffects.SlideRight:
                case TransEffects.SlideDiagonalLowerRight:
                case TransEffects.SlideDiagonalLowerLeft:
                case TransEffects.SlideDiagonalUpperRight:
                case TransEffects.SlideDiagonalUpperLeft:
                case TransEffects.SlideLeft:
                    Empujar(_Effect);
                    break;
                case TransEffects.TurnFromCenter:
                case TransEffects.TurnSpiralDown:
                case TransEffects.TurnSpiralUp:
                    Girar(_Effect);
                    break;
                case TransEffects.BlindHorizDown:
                case TransEffects.BlindHorizUp:
                    PersianasH(_Effect);
                    break;
                case TransEffects.BlindVertRight:
                case TransEffects.BlindVertLeft:
                    PersianasV(_Effect);
                    break;
                case TransEffects.ClockWise:
                case TransEffects.CounterClockWise:
                    Reloj(_Effect);
                    break;
                case TransEffects.SymmetricIn:
                case TransEffects.SymmetricOut:
                case TransEffects.SymmetricRight:
                case TransEffects.SymmetricLeft:
                    Simetrico(_Effect);
                    break;
                case TransEffects.Wheel2Axis:
                case TransEffects.Wheel3Axis:
                case TransEffects.Wheel4Axis:
                case TransEffects.Wheel8Axis:
                    RuedaMultiple(_Effect);
                    break;
                case TransEffects.SlideSplitHorizontal:
                case TransEffects.SlideSplitVertical:
                    EmpujaDivision(_Effect);
                    break;
                case TransEffects.RollLowerRight:
                case TransEffects.RollUpperRight:
                case TransEffects.RollLowerDown:
                case TransEffects.RollLowerUp:
                    Rodar(_Effect);
                    break;
                case TransEffects.Iris:
                    Iris();
                    break;
                case TransEffects.Spin:
                    Spin();
                    break;
                case TransEffects.Blinds:
                    Blinds();
                    break;
                case TransEffects.BarnDoor:
                    BarnDoor();
                    break;
                case TransEffects.CheckerBoard:
                    Checker();
                    break;
                case TransEffects.Spiral:
                    Spiral();
                    break;
                case TransEffects.Pixelate:
                    Pixelate();
                    break;
                case TransEffects.Swirl:
                    Swirl();
                    break;
            }
        }

        /// <summary>
        /// Clamps speed to 1..100: 0 or -5 give the current _Speed (20 when called from the
        /// constructor), 150 gives 100, and 35 stays 35.
        /// </summary>
        private int ValidateSpeed(int intValor)
        {
            if (intValor <= 0)
            {
                return _Speed;
            }
            else if (intValor > 100)
            {
                return 100;
            }
            return intValor;
        }

        /// <summary>
        /// La imagen final va creciendo hasta cubrir toda la anterior.
        /// </summary>
        private void Iris()
        {
            // The half-axes reach 1.414 / 2 of each side at 100 percent; an ellipse with those
            // half-axes passes through the image corners, since (0.5 / 0.707)² taken twice sums to
            // 1, so the whole image is covered. At 50 percent on a 400 × 300 image the half-axes
            // are 141 and 106.
            using (GraphicsPath graphPath = new GraphicsPath())
            {
                int width = (int)(_ImageWidth * 1.414f * _CurrentPercentage / 200f);
                int height = (int)(_ImageHeight * 1.414f * _CurrentPercentage / 200f);
                graphPath.AddEllipse(_ImageWidth / 2f - width, _ImageHeight / 2f - height, 2 * width, 2 * height);
                // Replace discards the clip from the previous frame; the clip stays set on
                // _Graphics after this method returns.
                _Graphics.SetClip(graphPath, CombineMode.Replace);
                _Graphics.DrawImage(_ImageB, new Rectangle(0, 0, (int)_ImageWidth, (int)_ImageHeight),
                    new Rectangle(0, 0, _ImageB.Width, _ImageB.Height), GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// La imagen final crece y rota.
        /// </summary>
        private void Spin()
        {
            // Angle and scale both follow the percentage: at 25 percent _ImageB is drawn at
            // quarter size, turned 90 degrees.
            float angle = 360 * _CurrentPercentage / 100f;
            float dx = _ImageWidth / 2;
            float dy = _ImageHeight / 2;
            float scale = _CurrentPercentage / 100f;
            // A zero scale would make the matrix non-invertible, so the first frame uses a tiny
            // scale instead.
            if (scale == 0) scale = 0.0001f;

            // Scales both axes by the same factor and moves the origin to the centre of the
            // surface.
            Matrix matrix = new Matrix(scale, 0, 0, scale, dx, dy);
            // Prepending applies the rotation before the scale and translation, so _ImageB spins
            // about its own centre and then lands in the middle of the surface.
            matrix.Rotate(angle, MatrixOrder.Prepend);
            _Graphics.Transform = matrix;

            // The destination is centred on the origin so the rotation pivots on the picture's
            // middle; the transform stays set on _Graphics afterwards.
            _Graphics.DrawImage(_ImageB, new Rectangle((int)(-_ImageWidth / 2), (int)(-_ImageHeight / 2), (int)_ImageWidth, (int)_ImageHeight),
                0, 0, _ImageB.Width, _ImageB.Height, GraphicsUnit.Pixel);
            matrix.Dispose();
        }
        /// <summary>
        /// La imagen final crece en vertical.
        /// </summary>
        private void Blinds()
        {
            // Each of the _nHDivs horizontal strips of _ImageB is drawn at full width but at the
            // strip height times the percentage, so every strip opens outward from its own middle
            // line.
            for (int i = 0; i < _nHDivs; i++)
            {
                Rectangle sourceRectangle = new Rectangle(0, i * (_ImageB.Height / _nHDivs), _ImageB.Width, _ImageB.Height / _nHDivs);
                Rectangle destRectangle = new Rectangle(0, (int)(i * (_ImageHeight / _nHDivs)), (int)_ImageWidth, (int)((_ImageHeight / _nHDivs) * _CurrentPercentage / 100f));
                // Centres the shortened strip within its slot: with a 300 pixel height and three
                // strips each slot is 100 pixels, and at 50 percent the strip is 50 tall and moves
                // down by 50 − 25 = 25.
                destRectangle.Offset(0, (int)(_ImageHeight / (_nHDivs * 2) - destRectangle.Height / 2));
                _Graphics.DrawImage(_ImageB, destRectangle, sourceRectangle, GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Desenrolla la imagen final en forma de espiral.
        /// </summary>
        private void Spiral()
        {
            // Builds a clip shaped like an Archimedean spiral that grows with the percentage, then
            // draws _ImageB through it. At 100 percent the clip is not rebuilt, so the draw uses
            // the clip _Graphics already holds from the previous call.
            if (_CurrentPercentage < 100)
            {
                // Angle per unit of radius: over 100 units the spiral turns _nHDivs × 2π radians,
                // three full turns with the default of 3.
                double delta = _nHDivs * 2 * Math.PI / 100;
                // Pixels per unit of radius, so at 100 units the spiral reaches the length of the
                // longer side measured from the centre, which lies beyond every corner.
                double velocity = (Math.Max(_ImageWidth, _ImageHeight) / 100f);

                using (GraphicsPath graphPath = new GraphicsPath(FillMode.Winding))
                {
                    float xc = _ImageWidth / 2;
                    float yc = _ImageHeight / 2;
                    // Since the percentage here is below 100, r starts negative and the clamp sets
                    // it to 0, so the path runs from the centre out to radius rend.
                    double r = _CurrentPercentage - 100;
                    double rend = _CurrentPercentage;
                    if (r < 0) r = 0;
                    // The first point is the outer end of the spiral, so the path's first segment
                    // is a straight line from that end to the centre before the spiral winds back
                    // out; CloseFigure then joins the two ends.
                    double fi = delta * rend;
                    PointF p1 = new PointF((float)(xc + r * velocity * Math.Cos(fi)), (float)(yc + r * velocity * Math.Sin(fi)));
                    fi = delta * r;
                    // Radius steps by 0.1 and angle by delta / 10, keeping fi equal to delta × r;
                    // at 60 percent that is about 600 segments.
                    for (; r <= rend; r += 0.1, fi += delta / 10f)
                    {
                        PointF p2 = new PointF((float)(xc + r * velocity * Math.Cos(fi)), (float)(yc + r * velocity * Math.Sin(fi)));
                        graphPath.AddLine(p1, p2);
                        p1 = p2;
                    }
                    graphPath.CloseFigure();

                    // The Winding fill mode decides which parts of the self-overlapping outline
                    // count as inside the clip.
                    _Graphics.SetClip(graphPath, CombineMode.Replace);
                }
            }
            _Graphics.DrawImage(_ImageB, new Rectangle(0, 0, (int)_ImageWidth, (int)_ImageHeight),
                0, 0, _ImageB.Width, _ImageB.Height, GraphicsUnit.Pixel);
        }
        /// <summary>
        /// Tipo 'ajedrez'.
        /// </summary>
        private void Checker()
        {
            using (GraphicsPath graphPath = new GraphicsPath())
            {
                // Cells are a third of the width apart (_nHDivs) and a third of the height tall
                // (_nVDivs); each cell's filled width grows from 0 to one column width with the
                // percentage. On a 300 × 300 image at 50 percent, cells are 50 wide and 100 tall,
                // placed at x = 0, 100 and 200.
                int stepWidth = (int)((_ImageWidth * _CurrentPercentage / 100f) / _nHDivs);
                int stepHeight = (int)(_ImageHeight / _nVDivs);

                int f1 = 0;
                for (int y = 0; y < _ImageHeight; y += stepHeight)
                {
                    for (int x = 0; x < _ImageWidth; x += (int)(_ImageWidth / _nHDivs))
                    {
                        Rectangle rectangle = new Rectangle(x, y, stepWidth, stepHeight);

                        // Odd rows shift right by width / (2 × _nVDivs), half a column while both
                        // division counts are equal, which staggers the rows into a checker
                        // pattern.
                        if ((f1 & 1) == 1) rectangle.Offset((int)(_ImageWidth / (2 * _nVDivs)), 0);
                        graphPath.AddRectangle(rectangle);
                        // añadir dos columnas más
                        if (_CurrentPercentage >= 50 && (f1 & 1) == 1 && x == 0)
                        {
                            // Once cells are at least half a column wide, the shifted rows leave a
                            // gap at the left edge; a copy of the first cell moved one column left
                            // fills it.
                            rectangle.Offset(-(int)(_ImageWidth / _nHDivs), 0);
                            graphPath.AddRectangle(rectangle);
                        }
                    }
                    f1++;
                }
                // The combined rectangles become one clip region, and _ImageB is drawn through it,
                // stretched to the image size.
                using (Region rect = new Region(graphPath))
                {
                    _Graphics.SetClip(rect, CombineMode.Replace);
                    _Graphics.DrawImage(_ImageB, new Rectangle(0, 0, (int)_ImageWidth, (int)_ImageHeight),
                        0, 0, _ImageB.Width, _ImageB.Height, GraphicsUnit.Pixel);
                }
            }
        }
        /// <summary>
        /// La imagen final aparece en horizontal entre dos ('puerta corredera').
        /// </summary>
        private void BarnDoor()
        {
            // The left half of _ImageB is squeezed into a strip growing from the left edge and the
            // right half into one growing from the right edge; each is width × percent / 200 wide,
            // so at 100 percent both are half the width and meet in the middle. On a 400 pixel
            // image at 50 percent each strip is 100 wide.
            _Graphics.DrawImage(_ImageB, new Rectangle(0, 0, (int)((_ImageWidth * _CurrentPercentage / 200f)), (int)_ImageHeight),
                0, 0, _ImageB.Width / 2, _ImageB.Height, GraphicsUnit.Pixel);
            _Graphics.DrawImage(_ImageB, new Rectangle((int)(_ImageWidth - (_ImageWidth * _CurrentPercentage / 200f)), 0, (int)((_ImageWidth * _CurrentPercentage / 200f)), (int)_ImageHeight),
                _ImageB.Width / 2, 0, _ImageB.Width / 2, _ImageB.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Efecto Abanico.
        /// </summary>
        private void Abanico(TransEffects effect)
        {
            // Sweep angle grows from 0 to 180 degrees with the percentage.
            _AnguloGiro = ((float)180 * _CurrentPercentage) / 100f;

            // Distance from the bottom centre to a top corner; a circle of this radius about the
            // bottom centre covers the whole image. For 400 × 300 it is √(200² + 300²) ≈ 360.
            float Altura = (float)Math.Pow((Math.Pow(((double)_ImageWidth / 2), 2) + Math.Pow((double)_ImageHeight, 2)), 0.5); //Radio Temporal

            int startAngle = 0;
            int sweepAngle = 0;
            // GDI+ measures angles clockwise from the positive x axis. WipeRight starts at 180
            // (pointing left) with a positive sweep and opens over the top toward the right;
            // WipeLeft starts at 0 with a negative sweep and opens over the top toward the left.
            if (effect == TransEffects.WipeRight)
            {
                startAngle = 180;
                sweepAngle = 1;
            }
            else if (effect == TransEffects.WipeLeft)
            {
                startAngle = 0;
                sweepAngle = -1;
            }
            // The bounding square is centred on the bottom-centre point (x = width / 2 − radius, y
            // = height − radius), so the upper half of the pie spans the image.
            Rectangle rect = new Rectangle(Convert.ToInt32(-(Altura - (_ImageWidth / 2))), Convert.ToInt32(-(Altura - _ImageHeight)), (int)(Altura * 2), (int)(Altura * 2));

            // Redrawing _ImageA first makes each frame the starting picture plus one pie of
            // _ImageB.
            _Graphics.DrawImageUnscaled(_ImageA, new Point(0, 0));
            _Graphics.FillPie(_PatternBrush, rect, startAngle, sweepAngle * _AnguloGiro);
        }
        /// <summary>
        /// Efecto Fade.
        /// </summary>
        private void Aparecer()
        {
            // Draws _ImageA, then _ImageB over it with alpha scaled by the percentage: at 25
            // percent _ImageB shows at a quarter of its opacity.
            ColorMatrix matrix = new ColorMatrix();
            ImageAttributes attributes = new ImageAttributes();

            _FadeOpacity = _CurrentPercentage / 100f;

            _Graphics.DrawImageUnscaled(_ImageA, new Point(0, 0));
            // Matrix33 is the alpha scale in an otherwise identity ColorMatrix, so only
            // transparency changes, not colour.
            matrix.Matrix33 = _FadeOpacity;
            attributes.SetColorMatrix(matrix);                                                                      //establecemos los atributos
            _Graphics.DrawImage(_ImageB, new Rectangle(0, 0, (int)_ImageWidth, (int)_ImageHeight),
                0, 0, _ImageWidth, _ImageHeight, GraphicsUnit.Pixel, attributes);                                                     //dibujamos la imagen con una transparencia del _FadeOpacity%
            attributes.Dispose();                                                                                   //limpiamos
        }
        /// <summary>
        /// Efecto Barras. Persianas horizontales.
        /// </summary>
        private void Barras(TransEffects Efecto)
        {
            // Reveals _ImageB in 2 pixel bars at random even offsets, rows for HorizontalBars and
            // columns for VerticalBars, with DameParUnico keeping offsets from repeating. Each
            // call runs up to _CurrentFrame steps, and _Contador counts steps across calls; the
            // step at which it equals CantidadFotogramas ends the call.
            int step1 = 0, step2 = 0, coordinadas = 0, rectAncho = 0, rectAlto = 0;

            for (int i = 0; i < _CurrentFrame; i++)
            {
                if (Efecto == TransEffects.HorizontalBars)
                {
                    rectAncho = (int)_ImageWidth; rectAlto = 2;
                    coordinadas = (int)_ImageHeight;
                }
                else if (Efecto == TransEffects.VerticalBars)
                {
                    rectAncho = 2; rectAlto = (int)_ImageHeight;
                    coordinadas = (int)_ImageWidth;
                }

                // Bars per step, chosen so that 2 pixel bars over _TotalFrames steps cover the
                // side: a height of 300 and 50 frames give ceil(300 / 100) = 3 bars per step.
                int ContFuncionDame = (int)Math.Ceiling((double)coordinadas / ((double)_TotalFrames * 2));
                // Steps needed at that rate: ceil(300 / (3 × 2)) = 50 for the same example.
                int CantidadFotogramas = (int)Math.Ceiling((double)coordinadas / ((double)ContFuncionDame * 2));
                for (int j = 0; j <= ContFuncionDame - 1; j++)
                {
                    // Asks for an unused even offset below side − 2, out of side / 2 − 1 possible
                    // values; -1 means every offset has been handed out and the step stops early.
                    step1 = DameParUnico(coordinadas - 2, (coordinadas / 2) - 1);
                    if (step1 == -1)
                        break;

                    if (Efecto == TransEffects.HorizontalBars)
                    {
                        step2 = 0;
                        step1 = step1 * 1;
                    }
                    else if (Efecto == TransEffects.VerticalBars)
                    {
                        step2 = step1 * 1;
                        step1 = 0;
                    }
                    // step2 and step1 become x and y, so one of them is 0 and the bar spans the
                    // full other side.
                    _Graphics.FillRectangle(_PatternBrush, new System.Drawing.Rectangle(step2, step1, rectAncho, rectAlto));
                }
                _Contador++;
                if (_Contador == CantidadFotogramas)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Efecto Barrido.
        /// </summary>
        Graphics _Barrido_Gr2;
        /// <summary>
        /// Cuts _ImageB into 21 stripes one twentieth of the side thick; even stripes are drawn
        /// through _Graphics and slide in from one edge, odd ones through _Barrido_Gr2 and slide in
        /// from the opposite edge, meeting when the percentage reaches 100.
        /// </summary>
        private void Barrido(TransEffects Efecto)
        {
            float recAncho = 0, recAlto = 0, xIncremento = 0, yIncremento = 0, xIncrementoSegundo = 0, yIncrementoSegundo = 0;

            // HorizontalSweep stacks full-width stripes down the image and moves them along x;
            // VerticalSweep lines up full-height stripes across it and moves them along y.
            if (Efecto == TransEffects.HorizontalSweep)
            {
                _xAumentaPos = _ImageWidth; _yAumentaPos = 0;
                xIncremento = 0; yIncremento = _ImageHeight / 20;
                xIncrementoSegundo = _ImageWidth; yIncrementoSegundo = _ImageHeight / 20;
            }
            else if (Efecto == TransEffects.VerticalSweep)
            {
                _xAumentaPos = 0; _yAumentaPos = _ImageHeight;
                xIncremento = _ImageWidth / 20; yIncremento = 0;
                xIncrementoSegundo = _ImageWidth / 20; yIncrementoSegundo = _ImageHeight;
            }

            // A second Graphics on the same surface lets odd stripes carry the opposite
            // translation; it is made once, kept for later calls and freed by DisposeObjects.
            if (_Barrido_Gr2 == null)
            {
                _Barrido_Gr2 = System.Drawing.Graphics.FromImage(_ImgDibujar);

                _Graphics.TranslateTransform(_xAumentaPos, _yAumentaPos);
                _Barrido_Gr2.TranslateTransform((-1) * _xAumentaPos, (-1) * _yAumentaPos);
            }
            // Each call starts again from the starting offsets, and these shifts compose with them.
            _Graphics.ResetTransform();
            _Barrido_Gr2.ResetTransform();
            _Graphics.TranslateTransform(_xAumentaPos, _yAumentaPos);
            _Barrido_Gr2.TranslateTransform((-1) * _xAumentaPos, (-1) * _yAumentaPos);
            // The net offset for even stripes is start × (1 − percent / 100), and its mirror for
            // odd stripes: for a 400 pixel width at 25 percent, even stripes sit 300 pixels right
            // and odd ones 300 pixels left. The brush texture moves with the transform, so each
            // stripe carries its own slice of _ImageB.
            _Graphics.TranslateTransform((-1) * _xAumentaPos * (_CurrentPercentage / 100f), (-1) * _yAumentaPos * (_CurrentPercentage / 100f));
            _Barrido_Gr2.TranslateTransform(_xAumentaPos * (_CurrentPercentage / 100f), _yAumentaPos * (_CurrentPercentage / 100f));

            for (float i = 0; i <= 20; i++)
            {
                System.Drawing.PointF Ubicacion = new System.Drawing.PointF(i * xIncremento, i * yIncremento);
                System.Drawing.SizeF Tamano = new System.Drawing.SizeF(recAncho + xIncrementoSegundo, recAlto + yIncrementoSegundo);
                if (i % 2 == 0)
                {
                    System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(Ubicacion, Tamano);
                    _Graphics.FillRectangle(_PatternBrush, rectarea);
                }
                else
                {
                    System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(Ubicacion, Tamano);
                    _Barrido_Gr2.FillRectangle(_PatternBrush, rectarea);
                }
            }
        }
        /// <summary>
        /// Efecto Circulos_Dentro.
        /// </summary>
        System.Drawing.RectangleF _Circulos_Dentro_RecAnterior = new System.Drawing.RectangleF();
        /// <summary>
        /// Fills _ImageB inward in rings: each step fills the area between the previous circle and
        /// a smaller one. Each call runs _CurrentFrame + 1 steps, and each step advances _Contador,
        /// which persists between calls.
        /// </summary>
        private void Circulos_Dentro()
        {
            for (int i = 0; i <= _CurrentFrame; i++)
            {
                float Diametro;
                float Altura = (float)Math.Pow((Math.Pow((double)_ImageHeight, 2d) + Math.Pow((double)_ImageWidth, 2)), 0.5); //Radio (Temporal)
                // The diameter shrinks linearly from the image diagonal to 0 as _Contador goes
                // from 0 to _TotalFrames; a diagonal of 500 over 50 frames shrinks it by 10 pixels
                // a step, giving rings 5 pixels wide.
                Diametro = Altura - _Contador * Altura / _TotalFrames;
                float x = (_ImageWidth / 2) - (Diametro / 2), y = (_ImageHeight / 2) - (Diametro / 2);
                System.Drawing.PointF area = new System.Drawing.PointF(x, y);
                System.Drawing.SizeF tamano = new System.Drawing.SizeF(Diametro, Diametro);
                System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(area, tamano);
                // The first step only records the outermost circle, since there is no earlier one
                // to pair it with.
                if (_Contador > 0)
                {
                    System.Drawing.Drawing2D.GraphicsPath myGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
                    myGraphicsPath.AddEllipse(_Circulos_Dentro_RecAnterior);

                    System.Drawing.Drawing2D.GraphicsPath myGraphicsPath2 = new System.Drawing.Drawing2D.GraphicsPath();
                    myGraphicsPath2.AddEllipse(rectarea);
                    using (Region myRegion = new Region(myGraphicsPath2))
                    {
                        // Xor keeps the ring between the two circles; the disc inside the smaller
                        // circle is left for later steps.
                        myRegion.Xor(myGraphicsPath);
                        _Graphics.FillRegion(_PatternBrush, myRegion);
                        myGraphicsPath2.Dispose();
                    }
                }
                _Circulos_Dentro_RecAnterior = rectarea;
                _Contador++;
                // After the last step the stored circle is cleared to an empty rectangle.
                if (_Contador == _TotalFrames + 1)
                {
                    _Circulos_Dentro_RecAnterior = new System.Drawing.RectangleF();
                }
            }
        }

        float _Circulos_Fuera_Diametro = 0; //Diámetro
        /// <summary>
        /// Fills a centred circle of _ImageB whose diameter is the diagonal × _CurrentFrame /
        /// _TotalFrames; a 500 pixel diagonal at frame 25 of 50 gives 250. The loop draws that same
        /// circle _CurrentFrame times and nothing at frame 0, since the diameter is recomputed at
        /// the top of every pass.
        /// </summary>
        private void Circulos_Fuera()
        {
            for (int i = 0; i < _CurrentFrame; i++)
            {
                float Altura = (float)Math.Pow((Math.Pow((double)_ImageHeight, 2) + Math.Pow((double)_ImageWidth, 2d)), 0.5); //Radio (Temporal)
                _Circulos_Fuera_Diametro = Altura / _TotalFrames * _CurrentFrame;
                float x = (_ImageWidth / 2) - (_Circulos_Fuera_Diametro / 2), y = (_ImageHeight / 2) - (_Circulos_Fuera_Diametro / 2);
                System.Drawing.PointF area = new System.Drawing.PointF(x, y);
                System.Drawing.SizeF tamano = new System.Drawing.SizeF(_Circulos_Fuera_Diametro, _Circulos_Fuera_Diametro);
                System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(area, tamano);
                _Graphics.FillEllipse(_PatternBrush, rectarea);
                _Circulos_Fuera_Diametro += (Altura / _TotalFrames);

                _Contador++;
                // _Contador grows by the loop count on every call; the diameter field is set back
                // to 0 on the pass where it equals _Speed + 1.
                if (_Contador == (_Speed + 1))
                {
                    _Circulos_Fuera_Diametro = 0;
                }
            }
        }

        /// <summary>
        /// Builds a rectangle scaled by the percentage and anchored at the centre or a corner; Grow
        /// effects fill it with the brush, so _ImageB appears in place through a growing window,
        /// while Stretch effects squeeze the whole of _ImageB into it. _ImageA is redrawn first so
        /// each frame starts from the outgoing picture.
        /// </summary>
        private void Desplegar_Estirar(TransEffects Efecto)
        {
            float x = 0, y = 0;
            _Aumento = ((float)1 * _CurrentPercentage) / 100F;

            switch (Efecto)
            {
                case TransEffects.GrowCenter:
                case TransEffects.StretchCenter:
                    // The anchor point stays fixed while the rectangle grows: for the centre of a
                    // 400 × 300 image at 50 percent, x = 200 − 100 = 100, y = 150 − 75 = 75, and
                    // the area is 200 × 150.
                    x = (_ImageWidth / 2) - ((_ImageWidth / 2) * _Aumento);
                    y = (_ImageHeight / 2) - ((_ImageHeight / 2) * _Aumento);
                    break;
                case TransEffects.GrowLowerRight:
                case TransEffects.StretchLowerRight:
                    x = _ImageWidth - (_ImageWidth * _Aumento);
                    y = _ImageHeight - (_ImageHeight * _Aumento);
                    break;
                case TransEffects.GrowLowerLeft:
                case TransEffects.StretchLowerLeft:
                    x = 0;
                    y = _ImageHeight - (_ImageHeight * _Aumento);
                    break;
                case TransEffects.GrowUpperRight:
                case TransEffects.StretchUpperRight:
                    x = _ImageWidth - (_ImageWidth * _Aumento);
                    y = 0;
                    break;
                case TransEffects.GrowUpperLeft:
                case TransEffects.StretchUpperLeft:
                    x = 0;
                    y = 0;
                    break;
            }
            float Ancho = _ImageWidth * _Aumento;
            float Altura = _ImageHeight * _Aumento;
            RectangleF Area = new System.Drawing.RectangleF(x, y, Ancho, Altura);

            _Graphics.DrawImageUnscaled(_ImageA, new Point(0, 0));

            // These comparisons treat GrowCenter..GrowUpperLeft and
            // StretchCenter..StretchUpperLeft as contiguous ranges of TransEffects values, so the
            // enum's order must keep each group together.
            if (Efecto >= TransEffects.GrowCenter && Efecto <= TransEffects.GrowUpperLeft)
            {
                _Graphics.FillRectangle(_PatternBrush, Area);
            }
            else if (Efecto >= TransEffects.StretchCenter && Efecto <= TransEffects.StretchUpperLeft)
            {
                _Graphics.DrawImage(_ImageB, Area);
            }
        }

        /// <summary>
        /// Efecto Diagonal.
        /// </summary>
        private void Diagonal()
        {
            // A right triangle from the top-left corner whose legs grow to twice the width and
            // height: at 50 percent they equal the sides and cut the image along its diagonal, and
            // at 100 percent the hypotenuse passes through the bottom-right corner, so the image
            // is fully covered.
            _xAumentaPos = _ImageWidth * (_CurrentPercentage / 100f) * 2;
            _yAumentaPos = _ImageHeight * (_CurrentPercentage / 100f) * 2;
            _Graphics.FillPolygon(_PatternBrush, new PointF[] { new PointF(0, 0), new PointF(_xAumentaPos, 0), new PointF(0, _yAumentaPos) });
        }
        /// <summary>
        /// Efecto Dividir horizontalmente.
        /// </summary>
        private void DivisionH(TransEffects Efecto)
        {
            // Each of the two strips is half the width × percent wide, so at 100 percent they meet
            // or reach the edges. Close grows them inward from the left and right edges; Open
            // grows them outward from the vertical centre line.
            float Ancho = _ImageWidth * (_CurrentPercentage / 100f) * 0.5f;
            RectangleF Izq = RectangleF.Empty;
            RectangleF Der = RectangleF.Empty;

            if (Efecto == TransEffects.SplitHorizontalClose)
            {
                Izq = new RectangleF(0, 0, Ancho, _ImageHeight);
                Der = new RectangleF(_ImageWidth - Ancho, 0, Ancho, _ImageHeight);
            }
            else if (Efecto == TransEffects.SplitHorizontalOpen)
            {
                float mitadAnchoImagen = _ImageWidth / 2;
                Izq = new RectangleF(mitadAnchoImagen - Ancho, 0, Ancho, _ImageHeight);
                Der = new RectangleF(mitadAnchoImagen, 0, Ancho, _ImageHeight);
            }

            _Graphics.FillRectangle(_PatternBrush, Izq);
            _Graphics.FillRectangle(_PatternBrush, Der);
        }
        /// <summary>
        /// Efecto Dividir verticalmente.
        /// </summary>
        private void DivisionV(TransEffects Efecto)
        {
            // The same layout turned on its side: Close grows bands down from the top and up from
            // the bottom, Open grows them away from the horizontal centre line; each band is half
            // the height × percent tall.
            float Alto = _ImageHeight * (_CurrentPercentage / 100f) * 0.5f;
            RectangleF Arriba = RectangleF.Empty; RectangleF Abajo = RectangleF.Empty;

            if (Efecto == TransEffects.SplitVerticalClose)
            {
                Arriba = new RectangleF(0, 0, _ImageWidth, Alto);
                Abajo = new RectangleF(0, _ImageHeight - Alto, _ImageWidth, _ImageHeight);
            }
            else if (Efecto == TransEffects.SplitVerticalOpen)
            {
                float mitadAltoImagen = _ImageHeight / 2;

                Arriba = new RectangleF(0, mitadAltoImagen - Alto, _ImageWidth, Alto);
                Abajo = new RectangleF(0, mitadAltoImagen, _ImageWidth, Alto);
            }

            _Graphics.FillRectangle(_PatternBrush, Arriba);
            _Graphics.FillRectangle(_PatternBrush, Abajo);
        }
        /// <summary>
        /// Efecto Empujar.
        /// </summary>
        private void Empujar(TransEffects Efecto)
        {
            // Starts each call from an identity transform, moves the origin one full image off the
            // surface on the side _ImageB enters from, then moves it back by the size × percent.
            // Because the brush texture follows the transform, the filled rectangle carries
            // _ImageB as one piece.
            _Graphics.ResetTransform();
            if (Efecto == TransEffects.SlideDown)
            {
                _Graphics.TranslateTransform(0, -_ImageHeight);
                _xAumentaPos = 0;
                _yAumentaPos = _ImageHeight * (_CurrentPercentage / 100f);
            }
            else if (Efecto == TransEffects.SlideUp)
            {
                _Graphics.TranslateTransform(0, (float)_ImageHeight);
                _xAumentaPos = 0;
                _yAumentaPos = -_ImageHeight * (_CurrentPercentage / 100f);
            }
            else if (Efecto == TransEffects.SlideRight)
            {
                _Graphics.TranslateTransform((float)(-_ImageWidth), 0);
                _xAumentaPos = _ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = 0;
            }
            else if (Efecto == TransEffects.SlideLeft)
            {
                _Graphics.TranslateTransform((float)_ImageWidth, 0);
                _xAumentaPos = -_ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = 0;
            }
            else if (Efecto == TransEffects.SlideDiagonalUpperLeft)
            {
                _Graphics.TranslateTransform(-_ImageWidth, -_ImageHeight);
                _xAumentaPos = _ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = _ImageHeight * (_CurrentPercentage / 100f);
            }
            else if (Efecto == TransEffects.SlideDiagonalUpperRight)
            {
                _Graphics.TranslateTransform((float)_ImageWidth, -_ImageHeight);
                _xAumentaPos = -_ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = _ImageHeight * (_CurrentPercentage / 100f);
            }
            else if (Efecto == TransEffects.SlideDiagonalLowerLeft)
            {
                _Graphics.TranslateTransform(-_ImageWidth, (float)_ImageHeight);
                _xAumentaPos = _ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = -_ImageHeight * (_CurrentPercentage / 100f);
            }
            else if (Efecto == TransEffects.SlideDiagonalLowerRight)
            {
                _Graphics.TranslateTransform(_ImageWidth, _ImageHeight);
                _xAumentaPos = -_ImageWidth * (_CurrentPercentage / 100f);
                _yAumentaPos = -_ImageHeight * (_CurrentPercentage / 100f);
            }

            RectangleF Area = new RectangleF(0, 0, _ImageWidth, _ImageHeight);
            // For SlideDown on a 300 pixel height at 40 percent the net shift is −300 + 120 =
            // −180, so the bottom 120 rows of _ImageB show at the top of the surface.
            _Graphics.TranslateTransform(_xAumentaPos, _yAumentaPos);
            _Graphics.FillRectangle(_PatternBrush, Area);
        }
        /// <summary>
        /// Efecto Empujar Dividiendo.
        /// </summary>
        Graphics _EmpujaDivision_Gr2;
        /// <summary>
        /// Splits _ImageB into halves that slide in from opposite edges: the first half through
        /// _Graphics, the second through _EmpujaDivision_Gr2 with the opposite offset. At 100
        /// percent the translations cancel and each half sits in its own place.
        /// </summary>
        private void EmpujaDivision(TransEffects Efecto)
        {
            float Ancho = 0, Alto = 0, Xetiq = 0, Yetiq = 0;

            if (Efecto == TransEffects.SlideSplitHorizontal)
            {
                // Travel is half the side × percent, so each half covers exactly its own length by
                // the end.
                _xAumentaPos = _ImageWidth * (_CurrentPercentage / 100f) * 0.5f;
                _yAumentaPos = 0;
                Ancho = _ImageWidth / 2;
                Alto = _ImageHeight;
                Xetiq = Ancho;
                Yetiq = 0;
            }
            else if (Efecto == TransEffects.SlideSplitVertical)
            {
                _xAumentaPos = 0;
                _yAumentaPos = _ImageHeight * (_CurrentPercentage / 100f) * 0.5f;
                Ancho = _ImageWidth;
                Alto = _ImageHeight / 2;
                Xetiq = 0;
                Yetiq = Alto;
            }
            // Made once, with the same quality settings as _Graphics so both halves render alike,
            // and freed by DisposeObjects.
            if (_EmpujaDivision_Gr2 == null)
            {
                _EmpujaDivision_Gr2 = Graphics.FromImage(_ImgDibujar);
                _EmpujaDivision_Gr2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                _EmpujaDivision_Gr2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            }
            _Graphics.ResetTransform();
            _EmpujaDivision_Gr2.ResetTransform();
            if (Efecto == TransEffects.SlideSplitHorizontal)
            {
                // Puts each half one half-size outside the surface at 0 percent: for a 400 pixel
                // width the left half starts at −200, and the right half, drawn at x = 200 with a
                // +200 shift, starts at 400.
                _Graphics.TranslateTransform((-1) * Xetiq, 0);
                _EmpujaDivision_Gr2.TranslateTransform(Xetiq, 0);
            }
            else if (Efecto == TransEffects.SlideSplitVertical)
            {
                _Graphics.TranslateTransform(0, (-1) * Yetiq);
                _EmpujaDivision_Gr2.TranslateTransform(0, Yetiq);
            }

            RectangleF rectangulo = new RectangleF(0, 0, Ancho, Alto);
            RectangleF rectangulo2 = new RectangleF(Xetiq, Yetiq, Ancho, Alto);
            // Adds the progress in opposite directions; at 50 percent on that width the left half
            // has moved 100 right and the right half 100 left.
            _Graphics.TranslateTransform(_xAumentaPos, _yAumentaPos);
            _EmpujaDivision_Gr2.TranslateTransform(-_xAumentaPos, -_yAumentaPos);
            _Graphics.FillRectangle(_PatternBrush, rectangulo);
            _EmpujaDivision_Gr2.FillRectangle(_PatternBrush, rectangulo2);
        }
        /// <summary>
        /// Apariencia de giro.
        /// </summary>
        Matrix _matrix;
        /// <summary>
        /// Draws _ImageB scaled by the percentage and rotated by 360 × percent about the surface
        /// centre, over a freshly drawn _ImageA. TurnFromCenter anchors the scaled picture at the
        /// centre, TurnSpiralDown at the lower-left corner and TurnSpiralUp at the upper-right.
        /// </summary>
        private void Girar(TransEffects Efecto)
        {
            float x = 0, y = 0;
            _matrix = new Matrix();

            _AnguloGiro = (float)360 * (_CurrentPercentage / 100);
            _Aumento = (float)_CurrentPercentage / 100f;
            float Ancho = _ImageWidth * _Aumento;
            float Altura = _ImageHeight * _Aumento;

            if (Efecto == TransEffects.TurnFromCenter)
            {
                x = (_ImageWidth / 2) - ((_ImageWidth / 2) * _Aumento);
                y = (_ImageHeight / 2) - ((_ImageHeight / 2) * _Aumento);
            }
            else if (Efecto == TransEffects.TurnSpiralDown)
            {
                x = 0;
                y = _ImageHeight - (_ImageHeight * _Aumento);
            }
            else if (Efecto == TransEffects.TurnSpiralUp)
            {
                x = _ImageWidth - (_ImageWidth * _Aumento);
                y = 0;
            }
            // The transform is reset before _ImageA is drawn so the background stays upright; the
            // rotation is set only for _ImageB and stays on _Graphics afterwards.
            _Graphics.ResetTransform();
            _Graphics.DrawImageUnscaled(_ImageA, new Point(0, 0));

            _matrix.RotateAt(_AnguloGiro, new PointF(_ImageWidth / 2, _ImageHeight / 2));
            _Graphics.Transform = _matrix;
            RectangleF area = new RectangleF(x, y, Ancho, Altura);
            _Graphics.DrawImage(_ImageB, area);
        }
        /// <summary>
        /// Efecto Persianas horizontales.
        /// </summary>
        private void PersianasH(TransEffects Efecto)
        {
            // Divides the height into 15 bands and, per step, fills a thin slice at the same
            // position in each band, moving the slice along by its own thickness; after
            // _TotalFrames steps every band is full. The loop starts at _Contador, so a call draws
            // only the steps not yet drawn up to _CurrentFrame.
            for (int i = _Contador; i <= _CurrentFrame; i++)
            {
                int TotalBarras = 15;
                // Slice thickness is height / (15 × frames): a 300 pixel height over 50 frames
                // gives 20 pixel bands and 0.4 pixel slices.
                int nveces = TotalBarras * _TotalFrames;
                // BlindHorizDown starts at the top of each band and moves down; BlindHorizUp
                // starts one band height lower and moves up.
                if (_Contador == 0)
                {
                    if (Efecto == TransEffects.BlindHorizDown)
                    {
                        _Aumento = 0;
                    }
                    else if (Efecto == TransEffects.BlindHorizUp)
                    {
                        _Aumento = _ImageHeight / TotalBarras;
                    }
                }
                for (int j = 0; j <= TotalBarras - 1; j++)
                {
                    System.Drawing.PointF area = new System.Drawing.PointF(0, _Aumento + (j * (_ImageHeight / TotalBarras)));
                    System.Drawing.SizeF tamano = new System.Drawing.SizeF(_ImageWidth, _ImageHeight / nveces);
                    System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(area, tamano);
                    _Graphics.FillRectangle(_PatternBrush, rectarea);
                }
                if (Efecto == TransEffects.BlindHorizDown)
                {
                    _Aumento += _ImageHeight / nveces;
                }
                else if (Efecto == TransEffects.BlindHorizUp)
                {
                    _Aumento -= _ImageHeight / nveces;
                }
                _Contador++;
                // Stops after _TotalFrames + 1 steps; later calls start their loop from that
                // count.
                if (_Contador == _TotalFrames + 1)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Efecto Persianas verticales.
        /// </summary>
        private void PersianasV(TransEffects Efecto)
        {
            // Works like PersianasH along the x axis: 15 vertical bands, each gaining a slice
            // width / (15 × frames) wide per step, with the loop resuming from _Contador.
            for (int i = _Contador; i <= _CurrentFrame; i++)
            {
                int TotalBarras = 15;
                int narchos = TotalBarras * _TotalFrames;
                if (_Contador == 0)
                {
                    if (Efecto == TransEffects.BlindVertLeft)
                    {
                        _Aumento = 0;
                    }
                    else if (Efecto == TransEffects.BlindVertRight)
                    {
                        // BlindVertLeft starts at each band's left edge and moves right;
                        // BlindVertRight starts one band width to the right and moves left.
                        _Aumento = _ImageWidth / TotalBarras;
                    }
                }
                for (int j = 0; j <= TotalBarras - 1; j++)
                {
                    System.Drawing.PointF area = new System.Drawing.PointF(_Aumento + (j * (_ImageWidth / TotalBarras)), 0);
                    System.Drawing.SizeF tamano = new System.Drawing.SizeF(_ImageWidth / narchos, _ImageHeight);
                    System.Drawing.RectangleF rectarea = new System.Drawing.RectangleF(area, tamano);
                    _Graphics.FillRectangle(_PatternBrush, rectarea);
                }
                if (Efecto == TransEffects.BlindVertLeft)
                {
                    _Aumento += _ImageWidth / narchos;
                }
                else if (Efecto == TransEffects.BlindVertRight)
                {
                    _Aumento -= _ImageWidth / narchos;
                }
                _Contador++;
                if (_Contador == _TotalFrames + 1)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Efecto Reloj.
        /// </summary>
        private void Reloj(TransEffects Efecto)
        {
            // Fills a pie of _ImageB from 12 o'clock whose sweep grows by 360 / frames each step,
            // 7.2 degrees for 50 frames, clockwise or counter-clockwise by sign. The loop resumes
            // from _Contador, so missed steps are drawn in order, and the sweep reaches 360 on the
            // last one.
            for (int i = _Contador; i <= _CurrentFrame; i++)
            {
                float Altura = (float)Math.Pow((Math.Pow((double)_ImageHeight, 2) + Math.Pow((double)_ImageWidth, 2)), 0.5); //Radio Temporal
                int sweepAngle = 0;
                if (Efecto == TransEffects.ClockWise)
                {
                    sweepAngle = 1;
                }
                else if (Efecto == TransEffects.CounterClockWise)
                {
                    sweepAngle = -1;
                }
                // The circle has the image diagonal as its diameter and is centred on the image,
                // so the full pie covers every corner.
                _Graphics.FillPie(_PatternBrush, Convert.ToSingle(-(Altura - _ImageWidth) / 2), Convert.ToSingle(-(Altura - _ImageHeight) / 2), Altura, Altura, -90, sweepAngle * _AnguloGiro);
                _AnguloGiro += ((float)360 / _TotalFrames);
                _Contador++;
                if (_Contador == _TotalFrames + 1)
                {
                    return;
                }
            }
        }
        /// <summary>
        /// Efecto Rodar.
        /// </summary>
        private void Rodar(TransEffects Efecto)
        {
            for (int i = 0; i <= _CurrentFrame; i++)
            {
                // Rolls _ImageB into place by rotating the filled rectangle about a pivot, 90 /
                // frames degrees per step. Unlike the blinds and clock, the loop always starts at
                // 0, so each call performs _CurrentFrame + 1 steps while _Contador keeps counting.
                float grados = (float)90 / _TotalFrames;
                // The first step sets the pivot and starting angle: the top-left corner at ±90
                // degrees for RollLowerDown and RollLowerUp, or the bottom-right corner at ±270
                // for the Right variants. Translating before rotating makes the rotation turn
                // about that pivot.
                if (_Contador == 0)
                {
                    if (Efecto == TransEffects.RollLowerDown)
                    {
                        _AnguloGiro = 90;
                        _Aumento = -1;
                        _xAumentaPos = 0; _yAumentaPos = 0;
                    }
                    else if (Efecto == TransEffects.RollLowerUp)
                    {
                        _AnguloGiro = -90;
                        _Aumento = 1;
                        _xAumentaPos = 0; _yAumentaPos = 0;
                    }
                    else if (Efecto == TransEffects.RollUpperRight)
                    {
                        // For the Right variants _ImageB is turned 180 degrees in place before the
                        // brush is built; once the rotation about the bottom-right corner reaches
                        // 180, the rectangle lands back on the image and the two half-turns
                        // cancel, so _ImageB ends upright.
                        _ImageB.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        IniTextureBrush();
                        _AnguloGiro = 270;
                        _Aumento = -1;
                        _xAumentaPos = _ImageWidth; _yAumentaPos = _ImageHeight;
                    }
                    else if (Efecto == TransEffects.RollLowerRight)
                    {
                        _ImageB.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        IniTextureBrush();
                        _AnguloGiro = -270;
                        _Aumento = 1;
                        _xAumentaPos = _ImageWidth; _yAumentaPos = _ImageHeight;
                    }
                    _Graphics.TranslateTransform(_xAumentaPos, _yAumentaPos);
                    _Graphics.RotateTransform(_AnguloGiro);
                }
                RectangleF rectarea = new RectangleF(0, 0, _ImageWidth, _ImageHeight);
                // Both _ImageA and the filled rectangle are drawn under the current rotation.
                _Graphics.DrawImageUnscaled(_ImageA, new Point(0, 0));
                _Graphics.FillRectangle(_PatternBrush, rectarea);
                // Rotations accumulate on _Graphics across steps and calls; _Aumento sets the
                // direction, so the angle moves one step toward its resting value (0, or ±180 for
                // the Right variants) each time.
                _Graphics.RotateTransform(_Aumento * grados);
                _Contador++;
                // 90 / grados equals _TotalFrames, so this ends after _TotalFrames + 1 steps and,
                // for the Right variants, turns _ImageB back to the orientation the caller
                // supplied.
                if (_Contador == (90 / grados) + 1)
                {
                    if (Efecto == TransEffects.RollLowerRight || Efecto == TransEffects.RollUpperRight)
                    {
                        _ImageB.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// Efecto RuedaMultiple (aspas, rueda de carro).
        /// </summary>
        private void RuedaMultiple(TransEffects Efecto)
        {
            // Fills TotalEjes pies spaced evenly around a circle the size of the diagonal; each
            // sweeps the shared angle, which grows by slot / frames per pass, so after
            // _TotalFrames passes every slot is full. Wheel4Axis, for example, uses 90 degree
            // slots starting at 0, each pie gaining 1.8 degrees per pass over 50 frames.
            for (int i = 0; i < _CurrentFrame; i++)
            {
                int startAngle = 0, sweepAngle = 0, TotalEjes = 0;

                switch (Efecto)
                {
                    case TransEffects.Wheel2Axis:
                        startAngle = -90; sweepAngle = 180; TotalEjes = 2;
                        break;
                    case TransEffects.Wheel3Axis:
                        startAngle = -90; sweepAngle = 120; TotalEjes = 3;
                        break;
                    case TransEffects.Wheel4Axis:
                        startAngle = 0; sweepAngle = 90; TotalEjes = 4;
                        break;
                    case TransEffects.Wheel8Axis:
                        startAngle = 0; sweepAngle = 45; TotalEjes = 8;
                        break;
                }

                float Altura = (float)Math.Pow((Math.Pow((double)_ImageHeight, 2) + Math.Pow((double)_ImageWidth, 2)), 0.5); //Radio Temporal
                System.Drawing.Rectangle Rectangulo = new System.Drawing.Rectangle(Convert.ToInt32(-(Altura - _ImageWidth) / 2), Convert.ToInt32(-(Altura - _ImageHeight) / 2), (int)Altura, (int)Altura);
                for (int j = 1; j <= TotalEjes; j++)
                {
                    _Graphics.FillPie(_PatternBrush, Rectangulo, startAngle, _AnguloGiro);
                    startAngle += sweepAngle;
                }
                // The angle is not reset here and each call runs _CurrentFrame passes, so it
                // accumulates over all calls.
                _AnguloGiro += (float)sweepAngle / (float)_TotalFrames;
            }
        }
        /// <summary>
        /// Efecto Simetrico.
        /// </summary>
        private void Simetrico(TransEffects Efecto)
        {
            // Two pies mirrored about a start direction each sweep the shared angle, one forward
            // and one back, growing by 180 / frames a step, so at 180 they close into a full
            // circle. SymmetricIn starts at the top, SymmetricOut at the bottom, SymmetricLeft at
            // the left and SymmetricRight at the right; the loop resumes from _Contador like
            // Reloj.
            for (int i = _Contador; i <= _CurrentFrame; i++)
            {
                float Altura = (float)Math.Pow((Math.Pow((double)_ImageHeight, 2) + Math.Pow((double)_ImageWidth, 2)), 0.5); //Radio Temporal
                int startAngle = 0;
                if (Efecto == TransEffects.SymmetricIn)
                {
                    startAngle = -90;
                }
                else if (Efecto == TransEffects.SymmetricOut)
                {
                    startAngle = 90;
                }
                else if (Efecto == TransEffects.SymmetricLeft)
                {
                    startAngle = 180;
                }
                else if (Efecto == TransEffects.SymmetricRight)
                {
                    startAngle = 0;
                }
                System.Drawing.Rectangle Rectangulo = new System.Drawing.Rectangle(Convert.ToInt32(-(Altura - _ImageWidth) / 2), Convert.ToInt32(-(Altura - _ImageHeight) / 2), (int)Altura, (int)Altura);
                _Graphics.FillPie(_PatternBrush, Rectangulo, startAngle, _AnguloGiro);
                _Graphics.FillPie(_PatternBrush, Rectangulo, startAngle, -_AnguloGiro);
                _AnguloGiro += 180 / (float)_TotalFrames;
                _Contador++;
                if (_Contador == _TotalFrames + 1)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Genera aleatoriamente un par único a partir de valores máximos dados.
        /// </summary>
        /// <param name="intMaximo">El límite máximo que toma la función aleatoria.</param>
        /// <returns>El par obtenido.</returns>
        /// <remarks>
        /// Añadido para barras verticales y horizontales.
        /// Si devuelve -1 es porque ya ha dado todos los valores que podía dar.
        /// </remarks>
        int[] _Rango = null;
        int _DameParUnico_j = 0;
        bool _DameParUnico_CeroYaSalio = false;
        /// <summary>
        /// Returns a random even number from 0 to intMaximo − 1 that it has not returned before, or
        /// -1 once TotalCoordBarras values have been given. For a 300 pixel side Barras passes 298
        /// and 149: the even numbers 0 to 296 are exactly 149 values, so each 2 pixel bar position
        /// comes out once.
        /// </summary>
        private int DameParUnico(int intMaximo, int TotalCoordBarras)
        {
            System.Random Aleatorio = new System.Random();

            if (_Rango == null)
            {
                // Sized on the first call only; later calls reuse the same array and count.
                _Rango = new int[TotalCoordBarras + 1];
            }
            else if (_DameParUnico_j == TotalCoordBarras)
            {
                // Running out resets the counter and the zero flag but leaves _Rango's recorded
                // values in place.
                _DameParUnico_j = 0;
                _DameParUnico_CeroYaSalio = false;
                return -1;
            }

            do
            {
                // Next's bound is exclusive; odd values and repeats fall through and the loop
                // draws again.
                int intAleatorio = Aleatorio.Next(intMaximo);

                if (intAleatorio > 0)
                {
                    if (intAleatorio % 2 == 0)
                    {
                        // Zero is tracked by the flag below rather than by IndexOf, because the
                        // unused slots of the new array already hold zeros.
                        if (Array.IndexOf(_Rango, intAleatorio) < 0)
                        {
                            _DameParUnico_j += 1;
                            _Rango.SetValue(intAleatorio, _DameParUnico_j - 1);
                            return _Rango[_DameParUnico_j - 1];
                        }
                    }
                }
                else if (!_DameParUnico_CeroYaSalio)
                {
                    _DameParUnico_j += 1;
                    _Rango.SetValue(intAleatorio, _DameParUnico_j - 1);
                    _DameParUnico_CeroYaSalio = true;
                    return _Rango[_DameParUnico_j - 1];
                }
            } while (_DameParUnico_j != TotalCoordBarras);

            return -1;
        }

        /// <summary>
        /// Efecto de Pixelate.
        /// </summary>
        private void Pixelate()
        {
            short pixelate;
            // Block size rises from 0 to half of maxPixelate at 50 percent on a copy of _ImageA,
            // then falls back toward 0 on a copy of _ImageB. On a 600 × 300 surface maxPixelate is
            // 100; 20 percent gives 20, 50 gives 50, and 80 gives 20 on _ImageB.
            short maxPixelate = (short)(Math.Min(_ImgDibujar.Width, _ImgDibujar.Height) / 3);
            if (_CurrentPercentage > 50)
            {
                pixelate = (short)(maxPixelate * ((100 - _CurrentPercentage) / 100));
            }
            else
            {
                pixelate = (short)(maxPixelate * (_CurrentPercentage / 100));
            }
            // Cloning keeps the filter off the source images; the copy is drawn scaled to the
            // surface and disposed.
            using (Bitmap bitmapToDraw = _CurrentPercentage > 50 ? (Bitmap)_ImageB.Clone() : (Bitmap)_ImageA.Clone())
            {
                // The filter runs only for a positive block size, so 0 and 100 percent draw the
                // pictures unchanged.
                if (pixelate > 0) VideoTimeline.Engine.BitmapFilter.Pixelate(bitmapToDraw, pixelate, false);

                _Graphics.DrawImage(bitmapToDraw, new Rectangle(0, 0, _ImgDibujar.Width, _ImgDibujar.Height));
            }
        }
        /// <summary>
        /// Efecto de Swirl.
        /// El máximo debe ser 2.5 según Aforge
        /// </summary>
        private void Swirl()
        {
            double swirl;
            // Strength rises to 0.2 at 50 percent on a copy of _ImageA (percentage × 2 × 0.2 /
            // 100), then on a copy of _ImageB restarts just under 0.1 and falls to 0: 25 percent
            // gives 0.1, 50 gives 0.2, 75 gives 0.05.
            double maxSwirl = 0.2;

            if (_CurrentPercentage > 50)
            {
                swirl = maxSwirl * ((100 - _CurrentPercentage) / 100);
            }
            else
            {
                swirl = maxSwirl * ((_CurrentPercentage * 2f) / 100);
            }
            using (Bitmap bitmapToDraw = _CurrentPercentage > 50 ? (Bitmap)_ImageB.Clone() : (Bitmap)_ImageA.Clone())
            {
                // As with Pixelate, zero strength skips the filter, so both ends show the plain
                // pictures.
                if (swirl > 0.0) VideoTimeline.Engine.BitmapFilter.Swirl(bitmapToDraw, swirl, false);

                _Graphics.DrawImage(bitmapToDraw, new Rectangle(0, 0, _ImgDibujar.Width, _ImgDibujar.Height));
            }
        }

        /// <summary>
        /// Releases the GDI+ objects through Dispose(true); a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// Both the explicit and finalizer paths call DisposeObjects; the flag makes any repeat
        /// call a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                }

                DisposeObjects();

                disposed = true;
            }
        }

        /// <summary>
        /// If Dispose already ran, the flag turns this call into a no-op.
        /// </summary>
        ~ImageTransitionEffects()
        {
            Dispose(false);
        }
    }
}
