// Template of a custom particle event; the exporter fills the placeholders in angle brackets.
function <ParticleName>() {
    <ParticleName>.baseConstructor.call(this);
    this.renderer.particleType = '<particletype>';
    this.renderer.compOp = '<compop>';
    this.runAhead = <runahead>;
    this.emitter.x = <x>;
    this.emitter.y = <y>;
    this.emitter.rotation = <rotation>;
    this.isImageCounter = <isimagecounter>;
    this.mousePath = [];
    this.mousePathLen = 0;
}
KevLinDev.extend(<ParticleName>, EventParticles);
<ParticleName>.prototype.beforeStart = function () {
<beforestart>
};
