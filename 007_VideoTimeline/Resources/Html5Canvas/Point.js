function Point(x, y) { this.x = x; this.y = y; }
function Bounds(xmin, ymin, xmax, ymax) { this.xmin = xmin || 0; this.ymin = ymin || 0; this.xmax = xmax || 0; this.ymax = ymax || 0; }
Bounds.prototype.centerX = function () { return (this.xmin + this.xmax) / 2; };
Bounds.prototype.centerY = function () { return (this.ymin + this.ymax) / 2; };
