// A fountain rising from the shape's centre and falling back.
function EventParticlesFountain() { EventParticlesFountain.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesFountain, EventParticles);
EventParticlesFountain.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    e.x = b.centerX(); e.y = b.centerY();
    e.counter = new Steady(50);
    e.addInitializer(new Velocity(new DiscSectorZone(new Point(0, 0), 260, 160, -1.885, -1.257)));
    e.addInitializer(new Lifetime(6));
    e.addInitializer(new ScaleInit(3, 6));
    e.addAction(new Move());
    e.addAction(new Accelerate(0, 150));
    e.addAction(new Age());
};
