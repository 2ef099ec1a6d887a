// Shapes of an animator: each holds its points (project coordinates), styles and events, and draws itself.
var StringAlignment = NameEnum();
function PenStyle() { this.style = 'solid'; this.color = 'rgba(0,0,0,1)'; this.thickness = 1; this.lineCap = 'butt'; this.lineJoin = 'miter'; this.miterLimit = 10; }
function GradParams() { this.toColor = 'rgba(255,255,255,1)'; this.style = 'linear'; this.linearDir = 'horizontal'; this.radialPos = 'center'; }
function BrushStyle() { this.style = 'solid'; this.color = 'rgba(255,255,255,1)'; this.gradParams = new GradParams(); }
function FontStyle() { this.name = 'Arial'; this.bold = false; this.italic = false; this.underline = false; this.strikeout = false; this.brushStyle = new BrushStyle(); }
function TextDropShadow() { this.visible = false; this.offsetX = 0; this.offsetY = 0; this.thickness = 0; this.color = 'rgba(0,0,0,0.5)'; this.extruded = false; this.diffused = false; }
function TextGlow() { this.outlineColor1 = 'rgba(255,255,255,1)'; this.outlineColor2 = 'rgba(0,0,0,1)'; this.thickness1 = 0; this.thickness2 = 0; }
function Vector() { this.points = []; }

function BaseShape() {
    this.v = new Vector(); this.events = []; this.name = ''; this.visible = true; this.opacity = 1; this.compOp = 'source-over';
    this.penStyle = new PenStyle(); this.brushStyle = new BrushStyle(); this.dropShadow = new TextDropShadow(); this.glow = new TextGlow();
    this.bounds = new Bounds(); this.rotationAngle = 0; this.dx = 0; this.dy = 0; this.scaleX = 1; this.scaleY = 1; this.angle = 0;
}
BaseShape.prototype.reset = function () { this.dx = this.dy = 0; this.scaleX = this.scaleY = 1; this.angle = 0; this.alpha = this.opacity; this.shown = this.visible; this.particles = null; };
BaseShape.prototype.center = function () { return new Point(this.bounds.centerX(), this.bounds.centerY()); };
BaseShape.prototype.closed = false;
BaseShape.prototype.tracePath = function (ctx, g) {
    var pts = this.v.points;
    ctx.beginPath();
    for (var i = 0; i < pts.length; i++) {
        var p = g.toScreen(pts[i]);
        if (i === 0) ctx.moveTo(p.x, p.y); else ctx.lineTo(p.x, p.y);
    }
    if (this.closed) ctx.closePath();
};
BaseShape.prototype.fill = function (ctx) { return this.brushStyle.color; };
BaseShape.prototype.paint = function (ctx, g) {
    this.tracePath(ctx, g);
    if (this.closed && this.brushStyle.style !== 'none') { ctx.fillStyle = this.fill(ctx); ctx.fill(); }
    if (this.penStyle.style !== 'none') { ctx.strokeStyle = this.penStyle.color; ctx.lineWidth = this.penStyle.thickness; ctx.stroke(); }
};
// Applies the events running at time t (ms from the item start), then draws with their offsets.
BaseShape.prototype.draw = function (ctx, g, t) {
    this.reset();
    for (var i = 0; i < this.events.length; i++) this.events[i].apply(this, t);
    if (this.particles) this.particles.draw(ctx);
    if (!this.shown) return;
    var c = g.toScreen(this.center());
    ctx.save();
    ctx.globalAlpha = Math.max(0, Math.min(1, this.alpha));
    ctx.globalCompositeOperation = this.compOp || 'source-over';
    ctx.translate(c.x + this.dx * g.sx, c.y - this.dy * g.sy);
    ctx.rotate(-(this.rotationAngle + this.angle) * Math.PI / 180);
    ctx.scale(this.scaleX, this.scaleY);
    ctx.translate(-c.x, -c.y);
    this.paint(ctx, g);
    ctx.restore();
};

function OpenedShape() { OpenedShape.baseConstructor.call(this); }
KevLinDev.extend(OpenedShape, BaseShape);
function ClosedShape() { ClosedShape.baseConstructor.call(this); }
KevLinDev.extend(ClosedShape, BaseShape);
ClosedShape.prototype.closed = true;
function PolylineShape() { PolylineShape.baseConstructor.call(this); }
KevLinDev.extend(PolylineShape, OpenedShape);
function SplineShape() { SplineShape.baseConstructor.call(this); this.order = 3; this.pointsInCurve = 10; }
KevLinDev.extend(SplineShape, OpenedShape);
function PolygonShape() { PolygonShape.baseConstructor.call(this); }
KevLinDev.extend(PolygonShape, ClosedShape);
function RectangleShape() { RectangleShape.baseConstructor.call(this); this.radius = 0; }
KevLinDev.extend(RectangleShape, ClosedShape);
RectangleShape.prototype.tracePath = function (ctx, g) {
    var a = g.toScreen(new Point(this.bounds.xmin, this.bounds.ymax)), b = g.toScreen(new Point(this.bounds.xmax, this.bounds.ymin));
    ctx.beginPath(); ctx.rect(a.x, a.y, b.x - a.x, b.y - a.y);
};
function EllipseShape() { EllipseShape.baseConstructor.call(this); }
KevLinDev.extend(EllipseShape, ClosedShape);
EllipseShape.prototype.tracePath = function (ctx, g) {
    var a = g.toScreen(new Point(this.bounds.xmin, this.bounds.ymax)), b = g.toScreen(new Point(this.bounds.xmax, this.bounds.ymin));
    ctx.beginPath(); ctx.save(); ctx.translate((a.x + b.x) / 2, (a.y + b.y) / 2); ctx.scale(Math.max(1, (b.x - a.x) / 2), Math.max(1, (b.y - a.y) / 2));
    ctx.arc(0, 0, 1, 0, Math.PI * 2); ctx.restore();
};
function ArcShape() { ArcShape.baseConstructor.call(this); }
KevLinDev.extend(ArcShape, EllipseShape);
function AnimatorShape() { AnimatorShape.baseConstructor.call(this); }
KevLinDev.extend(AnimatorShape, RectangleShape);
function TextShape() { TextShape.baseConstructor.call(this); this.text = ''; this.fntHeightPts = 12; this.fontStyle = new FontStyle(); }
KevLinDev.extend(TextShape, ClosedShape);
TextShape.prototype.paint = function (ctx, g) {
    var p = g.toScreen(new Point(this.bounds.xmin, this.bounds.ymax));
    var px = this.fntHeightPts * 96 / 72 * g.sy;
    ctx.font = (this.fontStyle.italic ? 'italic ' : '') + (this.fontStyle.bold ? 'bold ' : '') + px + 'px ' + this.fontStyle.name;
    ctx.textBaseline = 'top';
    ctx.fillStyle = this.fontStyle.brushStyle.color;
    var lines = String(this.text).split('\n');
    for (var i = 0; i < lines.length; i++) ctx.fillText(lines[i], p.x, p.y + i * px * 1.2);
};
function ImageShape() { ImageShape.baseConstructor.call(this); this.image = null; this.imageUrl = ''; this.dataUrl = ''; }
KevLinDev.extend(ImageShape, RectangleShape);
ImageShape.prototype.paint = function (ctx, g) {
    var a = g.toScreen(new Point(this.bounds.xmin, this.bounds.ymax)), b = g.toScreen(new Point(this.bounds.xmax, this.bounds.ymin));
    if (this.image && this.image.complete && this.image.naturalWidth) ctx.drawImage(this.image, a.x, a.y, b.x - a.x, b.y - a.y);
};
function ImageWarpShape() { ImageWarpShape.baseConstructor.call(this); }
KevLinDev.extend(ImageWarpShape, ImageShape);
function GifShape() { GifShape.baseConstructor.call(this); this.frames = []; this.delays = []; }
KevLinDev.extend(GifShape, ImageShape);
// Guides place other shapes and events; they are not drawn.
function AreaGuideShape() { AreaGuideShape.baseConstructor.call(this); }
KevLinDev.extend(AreaGuideShape, RectangleShape);
AreaGuideShape.prototype.paint = function () { };
function EllipseGuideShape() { EllipseGuideShape.baseConstructor.call(this); }
KevLinDev.extend(EllipseGuideShape, AreaGuideShape);
function PolygonGuideShape() { PolygonGuideShape.baseConstructor.call(this); }
KevLinDev.extend(PolygonGuideShape, AreaGuideShape);
function PolylineGuideShape() { PolylineGuideShape.baseConstructor.call(this); }
KevLinDev.extend(PolylineGuideShape, AreaGuideShape);
function AnimationPathShape() { AnimationPathShape.baseConstructor.call(this); }
KevLinDev.extend(AnimationPathShape, AreaGuideShape);
