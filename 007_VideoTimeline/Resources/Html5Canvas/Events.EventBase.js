// Events change a shape while they run: from delay to delay + duration (ms from the item start).
function EventBase() { this.delay = 0; this.duration = 1000; this.easing = 'linearTween'; this._layer = null; this._shape = null; }
// Eased progress 0..1 at time t, or -1 before the event starts.
EventBase.prototype.progress = function (t) {
    if (t < this.delay) return -1;
    return this.duration > 0 ? ease(this.easing, (t - this.delay) / this.duration) : 1;
};
EventBase.prototype.apply = function (shape, t) { };

function defineEvent(name, applyFn) {
    var f = function () { f.baseConstructor.call(this); };
    KevLinDev.extend(f, EventBase);
    if (applyFn) f.prototype.apply = applyFn;
    window[name] = f;
    return f;
}
defineEvent('EventMove', function (s, t) {
    var p = this.progress(t); if (p < 0) return;
    if (this.positionMode === 'absolute') { var c = s.center(); s.dx += (this.x - c.x) * p; s.dy += (this.y - c.y) * p; }
    else { s.dx += this.x * p; s.dy += this.y * p; }
});
defineEvent('EventRotate', function (s, t) { var p = this.progress(t); if (p >= 0) s.angle += this.rotationAngle * p; });
defineEvent('EventScale', function (s, t) {
    var p = this.progress(t); if (p < 0) return;
    var k = this.scaleFrom + (this.scaleTo - this.scaleFrom) * p;
    if (this.scaleAxis !== 'y') s.scaleX *= k;
    if (this.scaleAxis !== 'x') s.scaleY *= k;
});
defineEvent('EventShow', function (s, t) { var p = this.progress(t); if (p < 0) { s.shown = false; } else { s.shown = true; s.alpha *= p; } });
defineEvent('EventHide', function (s, t) { var p = this.progress(t); if (p >= 0) { s.alpha *= 1 - p; if (p >= 1) s.shown = false; } });
defineEvent('EventChangeProperty', function (s, t) {
    var p = this.progress(t); if (p < 0) return;
    if (this.propertyName === 'Opacity') s.alpha = s.opacity + (parseFloat(this.propertyValue) - s.opacity) * p;
});
['EventAnimate', 'EventClipRegion', 'EventHideLayer', 'EventShowLayer', 'EventMoveToLayer', 'EventMoveTolayer', 'EventTransformToAreaGuide',
 'EventTransformToPolygonGuide', 'EventZoomSequence'].forEach(function (n) { defineEvent(n); });
defineEvent('EventTypewriterText', function (s, t) {
    var p = this.progress(t);
    if (s.fullText === undefined) s.fullText = s.text;
    s.text = p < 0 ? '' : s.fullText.substring(0, Math.round(s.fullText.length * p));
});
function SequenceItem() { this.effect = 'zoomToShape'; this.shapeName = ''; this.transitionDuration = 0; this.keepDuration = 0; }
