// An animator's drawing: layers of shapes.
function Layer() { this.name = ''; this.visible = true; this.shapes = []; }
function Cad() { this.layers = []; }
Cad.prototype.findShapeByName = function (name) {
    for (var i = 0; i < this.layers.length; i++)
        for (var j = 0; j < this.layers[i].shapes.length; j++)
            if (this.layers[i].shapes[j].name === name) return { layer: this.layers[i], shape: this.layers[i].shapes[j] };
    return null;
};
Cad.prototype.draw = function (ctx, g, t) {
    for (var i = this.layers.length - 1; i >= 0; i--) {
        var layer = this.layers[i];
        layer.shown = layer.visible;
        for (var j = 0; j < layer.shapes.length; j++) layer.shapes[j].draw(ctx, g, t);
    }
};
