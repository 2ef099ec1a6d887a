// Maps project coordinates (y up, 0..width by 0..height) onto the canvas.
function Grapher() { this.preserveAspectRatio = true; this.screenDpiX = 96; this.screenDpiY = 96; this.sx = 1; this.sy = 1; this.ox = 0; this.oy = 0; this.height = 0; }
Grapher.prototype.setWindow = function (width, height, canvasWidth, canvasHeight) {
    this.sx = canvasWidth / width; this.sy = canvasHeight / height;
    if (this.preserveAspectRatio) { this.sx = this.sy = Math.min(this.sx, this.sy); }
    this.ox = (canvasWidth - width * this.sx) / 2; this.oy = (canvasHeight - height * this.sy) / 2; this.height = height;
};
Grapher.prototype.toScreen = function (p) { return new Point(this.ox + p.x * this.sx, this.oy + (this.height - p.y) * this.sy); };
