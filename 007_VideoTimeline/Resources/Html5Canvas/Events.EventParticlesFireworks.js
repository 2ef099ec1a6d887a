// Bursts of particles at random places of the shape's bounds.
function EventParticlesFireworks() { EventParticlesFireworks.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesFireworks, EventParticles);
EventParticlesFireworks.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    e.x = b.centerX(); e.y = b.centerY();
    e.counter = new Blast(100, 400);
    e.addInitializer(new Velocity(new DiscZone(new Point(0, 0), 100, 0)));
    e.addInitializer(new Lifetime(1, 5));
    e.addInitializer(new ScaleInit(2, 4));
    e.addAction(new Move());
    e.addAction(new Accelerate(10, 50));
    e.addAction(new LinearDrag(0.5));
    e.addAction(new Age());
};
