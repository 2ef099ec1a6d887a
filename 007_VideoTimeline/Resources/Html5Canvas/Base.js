// Plain playback engine for the exported HTML5 canvas animation: base helpers.
// Lines are read one by one and everything after a double slash is dropped, so no code line may hold one.
var KevLinDev = {
    extend: function (subClass, baseClass) {
        function inheritance() { }
        inheritance.prototype = baseClass.prototype;
        subClass.prototype = new inheritance();
        subClass.prototype.constructor = subClass;
        subClass.baseConstructor = baseClass;
        subClass.superClass = baseClass.prototype;
    }
};

// Enumerations are read by name: Easing.easeInOutSine gives 'easeInOutSine'.
function NameEnum() {
    if (typeof Proxy !== 'undefined') return new Proxy({}, { get: function (o, k) { return k; } });
    return {};
}
var Easing = NameEnum(), PositionMode = NameEnum(), ScaleAxis = NameEnum(), Transition = NameEnum(), ZoomMode = NameEnum();
var SubtitleSelection = NameEnum(), LineStyle = NameEnum(), LineCap = NameEnum(), LineJoin = NameEnum(), GradientStyle = NameEnum();
var LinearGradDir = NameEnum(), RadialGradPos = NameEnum(), ChromaKeyType = NameEnum(), ParticleType = NameEnum(), EaseCategory = NameEnum();
var EaseType = NameEnum(), ZonePosition = NameEnum(), ZoneDirection = NameEnum(), SequenceTargetZoom = NameEnum(), FillStyle = NameEnum();
var AnimationType = NameEnum(), TextAlign = NameEnum(), ArcStyle = NameEnum(), OutlineEffect = NameEnum(), VelocityDirection = NameEnum();

// Progress p (0..1) along the named easing curve.
var EasingFunctions = {
    linearTween: function (p) { return p; },
    easeInQuad: function (p) { return p * p; },
    easeOutQuad: function (p) { return p * (2 - p); },
    easeInOutQuad: function (p) { return p < 0.5 ? 2 * p * p : -1 + (4 - 2 * p) * p; },
    easeInCubic: function (p) { return p * p * p; },
    easeOutCubic: function (p) { return (--p) * p * p + 1; },
    easeInOutCubic: function (p) { return p < 0.5 ? 4 * p * p * p : (p - 1) * (2 * p - 2) * (2 * p - 2) + 1; },
    easeInSine: function (p) { return 1 - Math.cos(p * Math.PI / 2); },
    easeOutSine: function (p) { return Math.sin(p * Math.PI / 2); },
    easeInOutSine: function (p) { return -(Math.cos(Math.PI * p) - 1) / 2; },
    easeInExpo: function (p) { return p === 0 ? 0 : Math.pow(2, 10 * (p - 1)); },
    easeOutExpo: function (p) { return p === 1 ? 1 : 1 - Math.pow(2, -10 * p); },
    easeInCirc: function (p) { return 1 - Math.sqrt(1 - p * p); },
    easeOutCirc: function (p) { return Math.sqrt(1 - (p - 1) * (p - 1)); },
    reverse: function (p) { return 1 - p; }
};
function ease(name, p) {
    p = Math.max(0, Math.min(1, p));
    var f = EasingFunctions[name];
    return f ? f(p) : p;
}

var Globals = {
    dist2d: function (a, b) { return Math.sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
};
