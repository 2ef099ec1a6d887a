// A plain particle system: an emitter creates particles by its counter, sets them up with its
// initializers and moves them with its actions; the event draws them as dots or images.
function GenericParticlePart() { this.args = Array.prototype.slice.call(arguments); }
function definePart(name, init, update) {
    var f = function () { this.args = Array.prototype.slice.call(arguments); };
    if (init) f.prototype.initialize = init;
    if (update) f.prototype.update = update;
    window[name] = f;
}
function rnd(a, b) { return b === undefined ? a : a + Math.random() * (b - a); }
definePart('PointZone', null, null);
PointZone.prototype.getLocation = function () { return this.args[0]; };
definePart('LineZone');
LineZone.prototype.getLocation = function () { var a = this.args[0], b = this.args[1], k = Math.random(); return new Point(a.x + (b.x - a.x) * k, a.y + (b.y - a.y) * k); };
definePart('RectangleZone');
RectangleZone.prototype.getLocation = function () { return new Point(rnd(this.args[0], this.args[2]), rnd(this.args[1], this.args[3])); };
RectangleZone.prototype.contains = function (x, y) { return x >= this.args[0] && x <= this.args[2] && y >= this.args[1] && y <= this.args[3]; };
definePart('DiscZone');
DiscZone.prototype.getLocation = function () { var c = this.args[0], r = rnd(this.args[2] || 0, this.args[1]), a = Math.random() * 2 * Math.PI; return new Point(c.x + r * Math.cos(a), c.y + r * Math.sin(a)); };
definePart('DiscSectorZone');
DiscSectorZone.prototype.getLocation = function () { var c = this.args[0], r = rnd(this.args[2], this.args[1]), a = rnd(this.args[3], this.args[4]); return new Point(c.x + r * Math.cos(a), c.y + r * Math.sin(a)); };
function MultiZone() { this.zones = []; }
MultiZone.prototype.addZone = function (z) { this.zones.push(z); };
MultiZone.prototype.getLocation = function () { return this.zones.length ? this.zones[Math.floor(Math.random() * this.zones.length)].getLocation() : new Point(0, 0); };
['LinearRectangleZone', 'BitmapDataZone'].forEach(function (n) { definePart(n); window[n].prototype.getLocation = function () { return new Point(this.args[0] || 0, this.args[1] || 0); }; });

definePart('Steady'); Steady.prototype.count = function (dt) { this.acc = (this.acc || 0) + rnd(this.args[0], this.args[1]) * dt; var n = Math.floor(this.acc); this.acc -= n; return n; };
definePart('Blast'); Blast.prototype.start = function () { return Math.round(rnd(this.args[0], this.args[1])); };
['Pulse', 'SineCounter', 'TimePeriod', 'ZeroCounter', 'ImageCounter', 'PerformanceAdjusted'].forEach(function (n) { definePart(n); });

definePart('Position', function (e, p) { var l = this.args[0].getLocation(); p.x += l.x; p.y += l.y; });
definePart('PositionAbsolute', function (e, p) { var l = this.args[0].getLocation(); p.x = l.x; p.y = l.y; });
definePart('Velocity', function (e, p) { var l = this.args[0].getLocation(); p.vx = l.x; p.vy = l.y; });
definePart('Lifetime', function (e, p) { p.lifetime = rnd(this.args[0], this.args[1]); });
definePart('ScaleInit', function (e, p) { p.scale = rnd(this.args[0], this.args[1]); });
definePart('AlphaInit', function (e, p) { p.alpha = rnd(this.args[0], this.args[1]); });
definePart('ColorInit', function (e, p) { p.color = Math.random() < 0.5 ? this.args[0] : this.args[1]; });
['ColorRotateInit', 'RotateVelocity', 'Rotation', 'RotationAbsolute'].forEach(function (n) { definePart(n, function () { }); });

definePart('Move', null, function (e, p, dt) { p.x += p.vx * dt; p.y += p.vy * dt; });
definePart('Accelerate', null, function (e, p, dt) { p.vx += this.args[0] * dt; p.vy += this.args[1] * dt; });
definePart('Age', null, function (e, p, dt) { if (p.lifetime > 0) { p.age += dt; p.energy = Math.max(0, 1 - p.age / p.lifetime); if (p.age >= p.lifetime) p.dead = true; } });
definePart('DeathZone', null, function (e, p) { if (this.args[0].contains && this.args[0].contains(p.x, p.y) !== !!this.args[1]) p.dead = true; });
definePart('DeathOffScreen', null, function (e, p) { var pad = this.args[0] || 10; if (p.x < -pad || p.y < -pad || p.x > e.width + pad || p.y > e.height + pad) p.dead = true; });
definePart('RandomDrift', null, function (e, p, dt) { p.vx += (Math.random() - 0.5) * 2 * this.args[0] * dt; p.vy += (Math.random() - 0.5) * 2 * this.args[1] * dt; });
definePart('Scale', null, function (e, p) { p.scale = this.args[1] + (this.args[0] - this.args[1]) * p.energy; });
definePart('Fade', null, function (e, p) { p.alpha = this.args[1] + (this.args[0] - this.args[1]) * p.energy; });
definePart('LinearDrag', null, function (e, p, dt) { var k = Math.max(0, 1 - this.args[0] * dt); p.vx *= k; p.vy *= k; });
['AntiGravity', 'ApproachNeighbours', 'BoundingBox', 'Collide', 'ColorChange', 'ColorRotate', 'DeathSpeed', 'Explosion', 'Friction', 'GravityWell', 'Jet',
 'MatchRotateVelocity', 'MatchVelocity', 'MinimumDistance', 'MouseAntiGravity', 'MouseGravity', 'MutualGravity', 'QuadraticDrag', 'Rotate', 'RotateToDirection',
 'RotationalFriction', 'RotationalLinearDrag', 'RotationalQuadraticDrag', 'SpeedLimit', 'TargetColor', 'TargetRotateVelocity', 'TargetScale', 'TargetVelocity',
 'TurnAwayFromMouse', 'TurnTowardsMouse', 'TurnTowardsPoint', 'TweenPosition', 'TweenToZone', 'ZonedAction', 'FollowMouse', 'MoveEmitter', 'RotateEmitter'
].forEach(function (n) { definePart(n, null, function () { }); });

function Emitter() { this.x = 0; this.y = 0; this.counter = null; this.initializers = []; this.actions = []; this.activities = []; this.particles = []; this.width = 0; this.height = 0; }
Emitter.prototype.addInitializer = function (i) { this.initializers.push(i); };
Emitter.prototype.addAction = function (a) { this.actions.push(a); };
Emitter.prototype.addActivity = function (a) { this.activities.push(a); };
Emitter.prototype.create = function () {
    var p = { x: this.x, y: this.y, vx: 0, vy: 0, scale: 1, alpha: 1, color: 'rgba(255,255,255,1)', energy: 1, age: 0, lifetime: 0, dead: false };
    for (var i = 0; i < this.initializers.length; i++) if (this.initializers[i].initialize) this.initializers[i].initialize(this, p);
    this.particles.push(p);
};
Emitter.prototype.start = function () { this.particles = []; var n = this.counter && this.counter.start ? this.counter.start() : 0; for (var i = 0; i < n; i++) this.create(); };
Emitter.prototype.step = function (dt) {
    var n = this.counter && this.counter.count ? this.counter.count(dt) : 0, i, j;
    for (i = 0; i < n; i++) this.create();
    for (i = 0; i < this.particles.length; i++)
        for (j = 0; j < this.actions.length && !this.particles[i].dead; j++) if (this.actions[j].update) this.actions[j].update(this, this.particles[i], dt);
    this.particles = this.particles.filter(function (p) { return !p.dead; });
};

function Renderer() { this.particleType = 'dot'; this.compOp = 'source-over'; this.images = []; }
Renderer.prototype.render = function (ctx, particles) {
    ctx.save(); ctx.globalCompositeOperation = this.compOp;
    for (var i = 0; i < particles.length; i++) {
        var p = particles[i]; ctx.globalAlpha = p.alpha; ctx.fillStyle = typeof p.color === 'number' ? '#' + ('000000' + (p.color & 0xFFFFFF).toString(16)).slice(-6) : p.color;
        ctx.beginPath(); ctx.arc(p.x, p.y, Math.max(0.5, p.scale / 2), 0, 2 * Math.PI); ctx.fill();
    }
    ctx.restore();
};

// The particle event steps its emitter to the event time at the frame rate, then draws the particles.
function EventParticles() { EventParticles.baseConstructor.call(this); this.emitter = new Emitter(); this.renderer = new Renderer(); this.images = []; this.runAhead = 0; }
KevLinDev.extend(EventParticles, EventBase);
EventParticles.prototype.beforeStart = function () { };
EventParticles.prototype.apply = function (shape, t) {
    if (t < this.delay || t > this.delay + this.duration) return;
    if (!this.started) { this.beforeStart(); this.emitter.start(); this.started = true; this.time = 0; }
    var target = (t - this.delay) / 1000 + this.runAhead;
    while (this.time < target) { this.emitter.step(0.04); this.time += 0.04; }
    shape.particles = this;
};
EventParticles.prototype.draw = function (ctx) { this.renderer.render(ctx, this.emitter.particles); };
