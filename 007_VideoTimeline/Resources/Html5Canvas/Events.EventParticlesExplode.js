// The shape's picture bursting into pieces from its origin.
function EventParticlesExplode() { EventParticlesExplode.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesExplode, EventParticles);
EventParticlesExplode.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    e.x = b.centerX(); e.y = b.centerY();
    e.counter = new Blast(200);
    e.addInitializer(new Position(new RectangleZone(-b.xmax / 4, -b.ymax / 4, b.xmax / 4, b.ymax / 4)));
    e.addInitializer(new Velocity(new DiscZone(new Point(0, 0), this.expansionRate || 200, 0)));
    e.addInitializer(new ScaleInit(this.particleSize || 4, this.particleSize || 4));
    e.addAction(new Move());
};
