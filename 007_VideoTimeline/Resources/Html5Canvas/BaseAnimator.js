// Base of the generated project function: owns the canvas, preloads pictures and sounds, and
// starts playback when the canvas is clicked.
function BaseAnimator(canvas) {
    var self = this;
    this.canvas = canvas;
    this.ctx = canvas.getContext('2d');
    this.preloads = 0;
    this.mousePath = [];
    this.mousePathLen = 0;
    canvas.addEventListener('click', function () { if (self.source.timer) self.source.stop(); else self.source.play(); });
}
BaseAnimator.prototype.addpreloadimage = function (image, dataUrl, url) {
    var self = this;
    this.preloads++;
    image.onload = image.onerror = function () { self.preloads--; };
    image.src = dataUrl ? dataUrl : url;
};
BaseAnimator.prototype.addpreloadaudio = function (ti, url, volume) {
    ti.audio = new Audio(url);
    ti.audio.volume = Math.max(0, Math.min(1, volume));
};
// A triangle in a circle over the middle of the canvas; clear paints the background first.
BaseAnimator.prototype.drawPlayButton = function (clear) {
    var c = this.ctx, w = this.canvas.width, h = this.canvas.height, r = Math.min(w, h) / 8;
    if (clear) { c.fillStyle = this.source ? this.source.backColor : '#000'; c.fillRect(0, 0, w, h); }
    c.save();
    c.globalAlpha = 0.7; c.fillStyle = '#fff';
    c.beginPath(); c.arc(w / 2, h / 2, r, 0, 2 * Math.PI); c.fill();
    c.fillStyle = '#000';
    c.beginPath(); c.moveTo(w / 2 - r / 3, h / 2 - r / 2); c.lineTo(w / 2 + r / 2, h / 2); c.lineTo(w / 2 - r / 3, h / 2 + r / 2); c.closePath(); c.fill();
    c.restore();
};

<custparticles>
