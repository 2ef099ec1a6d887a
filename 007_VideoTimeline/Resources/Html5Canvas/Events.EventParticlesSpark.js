// Sparks thrown out from the shape's centre.
function EventParticlesSpark() { EventParticlesSpark.baseConstructor.call(this); }
KevLinDev.extend(EventParticlesSpark, EventParticles);
EventParticlesSpark.prototype.beforeStart = function () {
    var e = this.emitter, s = this._shape, b = s ? s.bounds : new Bounds(0, 0, 100, 100);
    e.width = b.xmax; e.height = b.ymax;
    e.x = b.centerX(); e.y = b.centerY();
    e.counter = new Steady(this.countSteadyRate || 50);
    e.addInitializer(new Velocity(new DiscZone(new Point(0, 0), this.velocityMax || 100, this.velocityMin || 0)));
    e.addInitializer(new Lifetime(this.minLifetime || 1, this.maxLifetime || 2));
    e.addInitializer(new ScaleInit(this.minScale || 1, this.maxScale || 3));
    e.addAction(new Move());
    e.addAction(new Age());
};
