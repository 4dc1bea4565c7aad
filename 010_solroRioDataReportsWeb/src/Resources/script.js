// Client script of the web report viewer (WebViewer), served as drCacheData.axd?dr_Tool=script.js or from
// {ClientDirectory}scripts/script.js. The viewer's markup calls a12 at start-up, a13/a14 on hover and rteDoEvents
// for every toolbar command (a15 first, a16 previous, a17 next, a18 last, a19 print, a20 print current, a21 save,
// a22 find, a23 go to page); pages come back through the hidden loader frame, whose page calls parent.a1 (or
// parent.a2 with an error).

(function () {
    var css = ".drWebViewer{border:1px solid #999;background:#fff;font:12px Arial,Helvetica,sans-serif;overflow:hidden}"
        + ".drToolbar{background:#f0f0f0;border-bottom:1px solid #bbb;white-space:nowrap;overflow:hidden}"
        + ".drToolbar img,.drToolbar span,.drToolbar select{vertical-align:middle}"
        + ".drButtonOut,.drButtonOutIE6{border:1px solid #f0f0f0;cursor:pointer}"
        + ".drButtonOver{border:1px solid #6a8ccb;background:#dce6f7;cursor:pointer}"
        + ".drButtonDisabled,.drButtonDisabledIE6{border:1px solid #f0f0f0;opacity:.4}"
        + ".drPageFrame{width:100%;border:0;display:block;background:#eee}"
        + ".drLoading{font-weight:bold;color:#333;text-align:right}"
        + ".drPageOfPages_Label,.drFind_Label{margin:0 4px}"
        + ".drPageOfPages_Input{width:36px}.drFind_Input{width:110px}.drSave_Option{margin:0 4px}";
    var style = document.createElement("style");
    style.type = "text/css";
    style.appendChild(document.createTextNode(css));
    (document.getElementsByTagName("head")[0] || document.documentElement).appendChild(style);
})();

var drViewers = {};
var drHandler = "drCacheData.axd";

function drField(id, suffix) {
    return document.getElementById(id + suffix);
}

function drState(id) {
    var v = drViewers[id];
    if (!v) {
        v = drViewers[id] = { token: "", printer: "Auto", seconds: 0, timer: null, pending: false, finding: false, findText: null, findPage: 0 };
    }
    return v;
}

function drPageNo(id) {
    var n = parseInt(drField(id, "_PageNo").value, 10);
    return isNaN(n) || n < 1 ? 1 : n;
}

function drPageCount(id) {
    var n = parseInt(drField(id, "_PageCount").value, 10);
    return isNaN(n) || n < 1 ? 1 : n;
}

function drBusy(id, on) {
    var b = drField(id, "_BusyIndicator");
    if (b) b.style.display = on ? "block" : "none";
    var v = drState(id);
    if (v.timer) { clearTimeout(v.timer); v.timer = null; }
    v.pending = on;
    if (on && v.seconds > 0) {
        v.timer = setTimeout(function () { if (v.pending) a2(id, "The report did not answer in time."); }, v.seconds * 1000);
    }
}

// Escapes the characters that ViewerUtilities.UrlDecode turns back ('%' first, lower-case hex).
function drEscape(text) {
    var chars = "%<>!\"#$&'(),:;=?[\\]^`{|}~+";
    for (var i = 0; i < chars.length; i++) {
        var c = chars.charAt(i);
        text = text.split(c).join("%" + c.charCodeAt(0).toString(16));
    }
    return text;
}

function drUrl(query, value) {
    return drHandler + "?dr_Type=0&" + query + "=" + encodeURIComponent(value);
}

// Loads a page (dr_Page) or a search (dr_Find) through the hidden loader frame.
function drLoad(id, url, onEmpty) {
    var loader = drField(id, "_drLoader");
    drBusy(id, true);
    loader.onload = function () {
        if (drState(id).pending) {
            drBusy(id, false);
            if (onEmpty) onEmpty();
        }
    };
    loader.src = url + "&dr_t=" + new Date().getTime();
}

function drShowPage(id, page) {
    var count = drPageCount(id);
    if (page < 1) page = 1;
    if (page > count) page = count;
    drLoad(id, drUrl("dr_Page", drState(id).token + "|" + page + "|" + id));
}

function drWriteFrame(id, html, bodyStyle) {
    var frame = drField(id, "_PageFrame");
    var doc = frame.contentWindow.document;
    doc.open();
    doc.write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body style=\"" + (bodyStyle || "").replace(/"/g, "&quot;") + "\">" + html + "</body></html>");
    doc.close();
}

// The page from the handler: its body goes into the page frame.
function a1(id, page, html, bodyStyle) {
    var v = drState(id);
    if (v.finding) { v.finding = false; v.findPage = parseInt(page, 10); }
    drBusy(id, false);
    drWriteFrame(id, html, bodyStyle && bodyStyle.cssText !== undefined ? bodyStyle.cssText : bodyStyle);
    drField(id, "_PageNo").value = page;
    var goTo = drField(id, "_GoTo");
    if (goTo) goTo.value = page;
}

// An error from the server or the handler.
function a2(id, msg) {
    drBusy(id, false);
    drWriteFrame(id, "<div style=\"padding:20px;color:#a00;font:bold 13px Arial\">" + String(msg).replace(/&/g, "&amp;").replace(/</g, "&lt;") + "</div>", "");
}

// Start-up: the token of the cached report, the print mode and the longest wait in seconds.
function a12(id, token, printer, seconds) {
    var v = drState(id);
    v.token = token;
    v.printer = printer;
    v.seconds = parseInt(seconds, 10) || 0;
    drShowPage(id, drPageNo(id));
}

function a13(el) {
    if (el.className == "drButtonOut") el.className = "drButtonOver";
}

function a14(el) {
    if (el.className == "drButtonOver") el.className = "drButtonOut";
}

function a15(id) { drShowPage(id, 1); }
function a16(id) { drShowPage(id, drPageNo(id) - 1); }
function a17(id) { drShowPage(id, drPageNo(id) + 1); }
function a18(id) { drShowPage(id, drPageCount(id)); }

function drPrint(id, page) {
    var v = drState(id);
    var mode = v.printer;
    if (mode != "PDF" && mode != "HTML") {
        // Auto: PDF where the browser shows PDF files itself, else HTML.
        mode = (navigator.pdfViewerEnabled || (navigator.mimeTypes && navigator.mimeTypes["application/pdf"])) ? "PDF" : "HTML";
    }
    window.open(drUrl("dr_Print", v.token + "|" + page + "|" + mode), "_blank");
}

function a19(id) { drPrint(id, 0); }
function a20(id) { drPrint(id, drPageNo(id)); }

// Save: downloads the report in the format chosen in the save list.
function a21(id) {
    var format = drField(id, "_SaveOption").value;
    var a = document.createElement("a");
    a.href = drUrl("dr_Export", drState(id).token + "|" + format);
    a.download = "";
    a.style.display = "none";
    document.body.appendChild(a);
    a.click();
    document.body.removeChild(a);
}

// Find: the page of the first hit from the current page on; the same text again looks from the next page on.
function a22(id) {
    var v = drState(id);
    var text = drField(id, "_Find").value;
    if (!text) return;
    var from = drPageNo(id);
    if (text == v.findText && from == v.findPage) from++;
    v.findText = text;
    v.finding = true;
    drLoad(id, drUrl("dr_Find", v.token + "|" + from + "|" + drEscape(text) + "|" + id), function () {
        v.finding = false;
        v.findText = null;
        alert("\"" + text + "\" was not found.");
    });
}

function a23(id) {
    var page = parseInt(drField(id, "_GoTo").value, 10);
    if (isNaN(page)) { drField(id, "_GoTo").value = drPageNo(id); return; }
    drShowPage(id, page);
}

// Every toolbar command: the before hook may cancel it (by returning false), the after hook follows, and a
// button with PostBack posts the page back with its arguments. Text boxes act on Enter.
function rteDoEvents(id, cmd, el, e, before, after, postbackArgs) {
    e = e || window.event;
    if (el.getAttribute && el.getAttribute("rteDisabled") != null) return;
    if (e && e.type == "keypress") {
        if ((e.keyCode || e.which) != 13) return;
        if (e.preventDefault) e.preventDefault();
        e.returnValue = false;
    }
    if (before && typeof window[before] == "function" && window[before](id, cmd, el) === false) return;
    if (cmd && typeof window[cmd] == "function") {
        window[cmd](id);
    }
    if (after && typeof window[after] == "function") window[after](id, cmd, el);
    if (arguments.length > 6 && typeof __doPostBack == "function") __doPostBack(id, postbackArgs);
}
