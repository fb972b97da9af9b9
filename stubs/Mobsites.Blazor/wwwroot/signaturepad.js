// Stand-in for the Mobsites.Blazor.SignaturePad script, written from this project's callers.
// init records the pen strokes drawn on the canvas; toDataURL returns them as a PNG data URL.
window.mobsitesSignaturePad = {
    init: function (canvas, dotNetRef) {
        var context = canvas.getContext("2d");
        context.lineWidth = 2;
        context.lineCap = "round";
        context.lineJoin = "round";
        context.strokeStyle = "#000";
        var drawing = false;

        // The canvas may be scaled by CSS (class w-100), so client coordinates are mapped back.
        function point(e) {
            var rect = canvas.getBoundingClientRect();
            return {
                x: (e.clientX - rect.left) * canvas.width / rect.width,
                y: (e.clientY - rect.top) * canvas.height / rect.height
            };
        }

        canvas.addEventListener("pointerdown", function (e) {
            drawing = true;
            canvas.setPointerCapture(e.pointerId);
            var p = point(e);
            context.beginPath();
            context.moveTo(p.x, p.y);
            context.lineTo(p.x, p.y);
            context.stroke();
        });
        canvas.addEventListener("pointermove", function (e) {
            if (!drawing) {
                return;
            }
            var p = point(e);
            context.lineTo(p.x, p.y);
            context.stroke();
        });

        function end() {
            if (!drawing) {
                return;
            }
            drawing = false;
            dotNetRef.invokeMethodAsync("SignatureChanged");
        }
        canvas.addEventListener("pointerup", end);
        canvas.addEventListener("pointercancel", end);
    },
    toDataURL: function (canvas) {
        return canvas.toDataURL("image/png");
    }
};
