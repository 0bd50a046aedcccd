// Browser helpers that the identity site and the shared components call through IJSRuntime.
window.blazorExtensions = (function () {
    const clickListeners = new Map();
    let mouseHandlers = null;

    // Values arrive as text, numbers, booleans or dates and are kept as their text.
    const write = (storage, key, value) => storage.setItem(key, value ?? "");

    document.addEventListener("click", function (e) {
        clickListeners.forEach(function (ref, id) {
            const element = document.getElementById(id);
            if (!element) {
                clickListeners.delete(id);
            } else if (!element.contains(e.target)) {
                ref.invokeMethodAsync("CloseDropdown");
            }
        });
    });

    return {
        ReadLocalStorage: (key) => localStorage.getItem(key),
        WriteLocalStorage: (key, value) => { write(localStorage, key, value); },
        RemoveLocalStorage: (key) => { localStorage.removeItem(key); },
        ReadSessionStorage: (key) => sessionStorage.getItem(key),
        WriteSessionStorage: (key, value) => { write(sessionStorage, key, value); },
        RemoveSessionStorage: (key) => { sessionStorage.removeItem(key); },

        OpenModal: (id) => { document.getElementById(id)?.showModal(); },
        CloseModal: (id) => { document.getElementById(id)?.close(); },

        // A click outside the element with this id closes its dropdown.
        AddClickListener: (ref, id) => { clickListeners.set(id, ref); },
        // Takes no id: drops the listeners whose element has left the page.
        RemoveClickListener: () => {
            clickListeners.forEach((ref, id) => { if (!document.getElementById(id)) clickListeners.delete(id); });
        },

        CaptureMouseEvents: (ref, on) => {
            if (mouseHandlers) {
                for (const [name, handler] of Object.entries(mouseHandlers)) document.removeEventListener(name, handler);
                mouseHandlers = null;
            }
            if (!on) return;
            const call = (method) => (e) => ref.invokeMethodAsync(method, Math.round(e.clientX), Math.round(e.clientY));
            mouseHandlers = { mousemove: call("OnMouseMove"), mousedown: call("OnMouseDown"), mouseup: call("OnMouseUp") };
            for (const [name, handler] of Object.entries(mouseHandlers)) document.addEventListener(name, handler);
        },

        GetElementClientRectLeft: (selector) => Math.round(document.querySelector(selector)?.getBoundingClientRect().left ?? 0),
        GetElementClientRectTop: (selector) => Math.round(document.querySelector(selector)?.getBoundingClientRect().top ?? 0),
        GetWindowWidth: () => window.innerWidth,

        IsTabActive: () => document.visibilityState === "visible",
        ResizeWindows: () => { window.dispatchEvent(new Event("resize")); },
    };
})();
