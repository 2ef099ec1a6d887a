// Snow falling from the top edge of the shape's bounds.
function EventParticlesSnow() { EventParticlesSnow.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesSnow, EventParticles);
EventParticlesSnow.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    e.counter = new Steady(50);
    e.addInitializer(new Position(new LineZone(new Point(b.xmin, 0), new Point(b.xmax, 0))));
    e.addInitializer(new Velocity(new PointZone(new Point(0, 50))));
    e.addInitializer(new ScaleInit(2, 6));
    e.addAction(new Move());
    e.addAction(new RandomDrift(15, 15));
    e.addAction(new DeathOffScreen(10));
};
