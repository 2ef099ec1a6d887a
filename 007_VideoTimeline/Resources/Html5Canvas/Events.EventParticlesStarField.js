// Stars drifting in from the edges of the shape's bounds.
function EventParticlesStarField() { EventParticlesStarField.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesStarField, EventParticles);
EventParticlesStarField.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    var z = new MultiZone();
    z.addZone(new LineZone(new Point(b.xmin, b.ymin), new Point(b.xmax, b.ymin)));
    z.addZone(new LineZone(new Point(b.xmin, b.ymax), new Point(b.xmax, b.ymax)));
    e.counter = new Steady(50, 100);
    e.addInitializer(new Position(z));
    e.addInitializer(new Velocity(new PointZone(new Point(this.velocityX || 0, this.velocityY || 50))));
    e.addInitializer(new ScaleInit(2, 4));
    e.addAction(new Move());
    e.addAction(new DeathOffScreen(10));
};
