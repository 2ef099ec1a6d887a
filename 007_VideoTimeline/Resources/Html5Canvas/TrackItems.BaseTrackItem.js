// Track items are shown from trackStart to trackEnd (ms); draw gets the time from the item start.
function BaseTrackItem() { this.trackStart = 0; this.trackEnd = 0; this.duration = 0; this.fadeIn = 0; this.fadeOut = 0; }
BaseTrackItem.prototype.draw = function (ctx, g, t) { };
BaseTrackItem.prototype.stop = function () { };
function defineItem(name, base, ctor, draw) {
    var f = function () { f.baseConstructor.call(this); if (ctor) ctor.call(this); };
    KevLinDev.extend(f, base || BaseTrackItem);
    if (draw) f.prototype.draw = draw;
    window[name] = f;
    return f;
}
defineItem('ImageTrackItem', null, function () { this.imageShape = new ImageShape(); this.zoomMode = 'zoomFullVideoSize'; }, function (ctx, g, t) {
    var s = this.imageShape;
    if (this.zoomMode === 'stretchToFrame') { s.bounds = new Bounds(0, 0, g.width, g.height); }
    if (this.transDuraStart > 0 && t < this.transDuraStart) s.opacityFactor = t / this.transDuraStart;
    s.draw(ctx, g, t);
});
defineItem('GifTrackItem', window.ImageTrackItem);
defineItem('VideoTrackItem', window.ImageTrackItem);
defineItem('AnimatorTrackItem', null, function () { this.cad = new Cad(); }, function (ctx, g, t) { this.cad.draw(ctx, g, t); });
defineItem('TextTrackItem', null, function () { this.textShape = new TextShape(); }, function (ctx, g, t) { this.textShape.draw(ctx, g, t); });
defineItem('SubtitlesTrackItem', null, function () { this.textShape = new TextShape(); this.subtitles = []; }, function (ctx, g, t) {
    for (var i = 0; i < this.subtitles.length; i++) {
        var s = this.subtitles[i];
        if (t >= s.start && t <= s.end) { this.textShape.text = s.dialog; this.textShape.draw(ctx, g, t); }
    }
});
function Subtitle(start, end, dialog) { this.start = start; this.end = end; this.dialog = dialog; }
// Audio plays through an HTML5 audio element started when its item starts.
defineItem('AudioTrackItem', null, function () { this.audio = null; }, function (ctx, g, t) {
    if (this.audio && this.audio.paused && t < 100) { try { this.audio.currentTime = 0; this.audio.play(); } catch (e) { } }
});
AudioTrackItem.prototype.stop = function () { if (this.audio) this.audio.pause(); };
