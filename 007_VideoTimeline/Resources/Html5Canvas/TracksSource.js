// Plays the tracks: each frame clears the canvas and draws, from the last track to the first,
// every item whose time span holds the current time.
function TracksSource(canvas) {
    this.canvas = canvas; this.canvasctx = canvas.getContext('2d'); this.ctx = this.canvasctx;
    this.width = canvas.width; this.height = canvas.height; this.backColor = 'rgba(0,0,0,1)'; this.backCompOp = 'source-over';
    this.totalTime = 0; this.frameRate = 25; this.tracks = []; this.grapher = new Grapher(); this.time = 0; this.timer = null;
}
TracksSource.prototype.resize = function () {
    this.grapher.setWindow(this.width, this.height, this.canvas.width, this.canvas.height);
    this.grapher.width = this.width; this.grapher.height = this.height;
};
// Placeholders written as {name} in texts take their values from the page address (?name=value).
TracksSource.prototype.replaceurlparms = function () {
    var q = window.location.search.substring(1).split('&'), parms = {};
    for (var i = 0; i < q.length; i++) { var kv = q[i].split('='); if (kv[0]) parms[decodeURIComponent(kv[0])] = decodeURIComponent(kv[1] || ''); }
    this.forEachItem(function (ti) {
        var s = ti.textShape;
        if (s) s.text = String(s.text).replace(/\{(\w+)\}/g, function (m, k) { return parms[k] !== undefined ? parms[k] : m; });
    });
};
TracksSource.prototype.forEachItem = function (fn) {
    for (var i = 0; i < this.tracks.length; i++) for (var j = 0; j < this.tracks[i].length; j++) fn(this.tracks[i][j]);
};
TracksSource.prototype.drawFrame = function (t) {
    var ctx = this.ctx;
    ctx.save();
    ctx.globalCompositeOperation = this.backCompOp;
    ctx.fillStyle = this.backColor; ctx.fillRect(0, 0, this.canvas.width, this.canvas.height);
    ctx.restore();
    for (var i = this.tracks.length - 1; i >= 0; i--)
        for (var j = 0; j < this.tracks[i].length; j++) {
            var ti = this.tracks[i][j];
            if (t >= ti.trackStart && t <= ti.trackEnd) ti.draw(ctx, this.grapher, t - ti.trackStart);
        }
//<watermark>
};
TracksSource.prototype.play = function () {
    var self = this, start = Date.now() - this.time;
    this.stop();
    this.timer = setInterval(function () {
        self.time = Date.now() - start;
        if (self.time > self.totalTime) { self.stop(); self.time = 0; return; }
        self.drawFrame(self.time);
    }, 1000 / this.frameRate);
};
TracksSource.prototype.stop = function () {
    if (this.timer) clearInterval(this.timer);
    this.timer = null;
    this.forEachItem(function (ti) { ti.stop(); });
};
