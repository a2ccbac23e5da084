// Browser functions the Blazor components call through IJSRuntime. Charts hand on to Chart.js
// (lib/chart/chart.umd.js); the gauges are drawn as plain SVG.

// ---- Focus, scrolling, text areas ----

function focusById(id) {
    const element = document.getElementById(id);
    if (element) element.focus();
    return id;
}

function focusElement(id) {
    const element = document.getElementById(id);
    if (element) {
        element.focus();
        element.scrollIntoView({ block: "nearest" });
    }
}

function scrollToTop(id) {
    const element = document.getElementById(id);
    if (element) element.scrollTop = 0;
}

function scrollCircuitIntoView(id) {
    const element = document.getElementById(id);
    if (element) element.scrollIntoView({ behavior: "smooth", block: "center" });
}

// Grows every text area with the class to fit its text.
function resizeTextArea(className) {
    for (const area of document.getElementsByClassName(className)) {
        area.style.height = "auto";
        area.style.height = area.scrollHeight + "px";
    }
}

function blazorGetTimezoneOffset() {
    return new Date().getTimezoneOffset();
}

function getDimensions() {
    return { width: window.innerWidth, height: window.innerHeight };
}

// ---- Downloads ----

// bytes arrives base64-encoded (a .NET byte[]) or as a Uint8Array.
function toBytes(bytes) {
    if (bytes instanceof Uint8Array) return bytes;
    const binary = atob(bytes);
    const result = new Uint8Array(binary.length);
    for (let i = 0; i < binary.length; i++) result[i] = binary.charCodeAt(i);
    return result;
}

function saveBlob(fileName, blob) {
    const url = URL.createObjectURL(blob);
    const link = document.createElement("a");
    link.href = url;
    link.download = fileName;
    document.body.appendChild(link);
    link.click();
    link.remove();
    setTimeout(() => URL.revokeObjectURL(url), 1000);
}

function downloadAsFile(fileName, bytes) {
    saveBlob(fileName, new Blob([toBytes(bytes)], { type: "application/octet-stream" }));
}

function largeDownloadAsFile(fileName, bytes) {
    downloadAsFile(fileName, bytes);
}

// ---- Panel overview list ----

function unitText(unitValue) {
    if (!unitValue || unitValue.value === undefined || unitValue.value === null || unitValue.value === "") return "\u2014";
    const unit = typeof unitValue.unit === "string" ? unitValue.unit : "";
    return unitValue.value + " " + unit.replace("deg", "\u00b0").replace(/none/i, "");
}

function escapeHtml(text) {
    const div = document.createElement("div");
    div.textContent = text === undefined || text === null ? "" : String(text);
    return div.innerHTML;
}

// Fills the row "circuit-{id}" of the panel overview: name, number, process tag, live readings
// and one badge per alarm (alarms: [type, state] pairs).
function updatePanelOverviewListItem(circuit, controllerType, alarms, _unused) {
    if (!circuit) return;
    const element = document.getElementById("circuit-" + circuit.circuitId);
    if (!element) return;

    const badges = (alarms || []).filter(a => a && (a.item1 !== undefined || a[0] !== undefined)).map(a => {
        const type = a.item1 !== undefined ? a.item1 : a[0];
        const state = a.item2 !== undefined ? a.item2 : a[1];
        return `<span class="badge badge-danger mr-1" title="${escapeHtml(state)}">${escapeHtml(type)}</span>`;
    }).join("");

    element.innerHTML =
        `<div class="panel-overview-item ${circuit.commError ? "comm-error" : ""} ${circuit.isDisabled ? "text-muted" : ""}">` +
        `<div class="d-flex"><b>${escapeHtml(circuit.circuitNumber)} ${escapeHtml(circuit.circuitName)}</b>` +
        `<span class="ml-auto small">${escapeHtml(controllerType)}</span></div>` +
        `<div class="small text-secondary">${escapeHtml(circuit.processTag)}</div>` +
        `<div class="d-flex small"><span class="mr-3"><span class="mdi mdi-thermometer"></span> ${escapeHtml(unitText(circuit.temperature))}</span>` +
        `<span class="mr-3"><span class="mdi mdi-current-ac"></span> ${escapeHtml(unitText(circuit.current))}</span>` +
        `<span><span class="mdi mdi-flash-alert"></span> ${escapeHtml(unitText(circuit.groundCurrent))}</span></div>` +
        `<div>${circuit.commError ? '<span class="badge badge-secondary mr-1">Comm Error</span>' : ""}${badges}</div>` +
        `</div>`;
}

// ---- Gauges ----

window.gaugeDiagram = {
    // Draws the reading as a bar between its threshold tags (low to high) into the svg svgId
    // inside parentDivId.
    createGaugeObject: function (type, parentDivId, svgId, reading, unit, thresholdTags, allowNegativeReadings, mirrored) {
        const parent = document.getElementById(parentDivId);
        if (!parent) return;
        let svg = document.getElementById(svgId);
        if (!svg) {
            svg = document.createElementNS("http://www.w3.org/2000/svg", "svg");
            svg.id = svgId;
            parent.appendChild(svg);
        }
        const width = 220, height = 70, barY = 30, barH = 14;
        svg.setAttribute("viewBox", `0 0 ${width} ${height}`);
        svg.setAttribute("width", "100%");

        const tags = (thresholdTags || []).filter(t => t && t.value !== undefined && t.value !== null);
        const values = tags.map(t => t.value).concat([reading]);
        let min = Math.min(...values), max = Math.max(...values);
        if (!allowNegativeReadings) min = Math.max(0, min);
        if (max === min) max = min + 1;
        const span = max - min;
        const pad = span * 0.1;
        min -= allowNegativeReadings ? pad : Math.min(pad, min);
        max += pad;
        const x = v => {
            const fraction = (Math.min(Math.max(v, min), max) - min) / (max - min);
            return 10 + (mirrored ? 1 - fraction : fraction) * (width - 20);
        };

        let content = `<text x="${width / 2}" y="14" text-anchor="middle" font-size="12">${escapeHtml(type)}: ${escapeHtml(reading)} ${escapeHtml(unit || "")}</text>`;
        content += `<rect x="10" y="${barY}" width="${width - 20}" height="${barH}" fill="#e9ecef" rx="3" />`;
        const zero = x(allowNegativeReadings ? Math.max(min, Math.min(0, max)) : min);
        const end = x(reading);
        content += `<rect x="${Math.min(zero, end)}" y="${barY}" width="${Math.abs(end - zero)}" height="${barH}" fill="#30bad3" rx="3" />`;
        for (const tag of tags) {
            const tx = x(tag.value);
            const colour = /trip|high/i.test(tag.type || "") ? "#de2f2c" : /low/i.test(tag.type || "") ? "#1565c0" : "#555";
            content += `<line x1="${tx}" x2="${tx}" y1="${barY - 4}" y2="${barY + barH + 4}" stroke="${colour}" stroke-width="2" />`;
            content += `<text x="${tx}" y="${barY + barH + 16}" text-anchor="middle" font-size="9" fill="${colour}">${escapeHtml(tag.label || tag.value)}</text>`;
        }
        svg.innerHTML = content;
    }
};

// ---- Charts (Chart.js) ----

const charts = {};

function chartCanvas(id) {
    const host = document.getElementById(id);
    if (!host) return null;
    if (host.tagName === "CANVAS") return host;
    let canvas = host.querySelector("canvas");
    if (!canvas) {
        canvas = document.createElement("canvas");
        canvas.style.height = "300px";
        host.appendChild(canvas);
    }
    return canvas;
}

function drawChart(id, datasets, yTitle) {
    const canvas = chartCanvas(id);
    if (!canvas || typeof Chart === "undefined") return;
    if (charts[id]) charts[id].destroy();
    charts[id] = new Chart(canvas, {
        type: "line",
        data: { datasets: datasets },
        options: {
            animation: false,
            parsing: false,
            responsive: true,
            maintainAspectRatio: false,
            scales: {
                x: { type: "linear", ticks: { callback: v => new Date(v).toLocaleString() } },
                y: { title: { display: !!yTitle, text: yTitle || "" } }
            },
            plugins: { tooltip: { callbacks: { title: items => items.length ? new Date(items[0].parsed.x).toLocaleString() : "" } } }
        }
    });
}

// Points arrive as [isoTime, value] pairs.
function toPoints(data) {
    return (data || []).map(p => ({ x: Date.parse(p[0]), y: p[1] === null ? null : Number(p[1]) }));
}

const palette = ["#1565c0", "#2e7d32", "#6a1b9a", "#ef6c00", "#00838f", "#ad1457", "#4e342e", "#37474f"];

function seriesOf(option, chartObject, colourIndex) {
    const colour = palette[colourIndex % palette.length];
    // Options and chart objects arrive with camel-cased names (JS interop's JSON).
    const showPoints = option ? (option.index === 0 ? option.showMainPointCircles : option.showPointCircles) : false;
    const datasets = [{
        label: (option && option.name) || chartObject.yAxisTitle || "",
        data: toPoints(chartObject.data),
        borderColor: colour,
        backgroundColor: colour + "33",
        fill: !!(option && option.showShadedArea),
        pointRadius: showPoints ? 2 : 0
    }];
    const limits = [["highTrip", "High Trip", "#b71c1c"], ["high", "High", "#e53935"], ["maintain", "Maintain", "#43a047"], ["low", "Low", "#1e88e5"]];
    for (const [key, label, limitColour] of limits) {
        if (option && option[key] && chartObject[key] && chartObject[key].length) {
            datasets.push({ label: label, data: toPoints(chartObject[key]), borderColor: limitColour, borderDash: [6, 4], pointRadius: 0, fill: false });
        }
    }
    return datasets;
}

function jsInit() {
    for (const id of Object.keys(charts)) {
        charts[id].destroy();
        delete charts[id];
    }
}

function createChart(id, circuitOptions, chartObjects) {
    const datasets = [];
    (chartObjects || []).forEach((chartObject, i) => datasets.push(...seriesOf((circuitOptions || [])[i], chartObject, i)));
    const first = (chartObjects || [])[0];
    drawChart(id, datasets, first ? `${first.yAxisTitle || ""} ${first.unit || ""}`.trim() : "");
}

function createCurrentChart(id, circuitOptions, currentObjects, groundCurrentObjects) {
    const datasets = [];
    (currentObjects || []).forEach((o, i) => datasets.push(...seriesOf((circuitOptions || [])[i], o, i)));
    (groundCurrentObjects || []).forEach((o, i) => {
        const series = seriesOf((circuitOptions || [])[i], o, i + 3);
        series[0].label = o.yAxisTitle || "Ground Current";
        datasets.push(...series);
    });
    const first = (currentObjects || [])[0];
    drawChart(id, datasets, first ? `${first.yAxisTitle || ""} ${first.unit || ""}`.trim() : "");
}

// History charts: temperature, current and ground current objects ({ title, data, test, high, trip, low }).
function addReadings(chartId, temperature, current, groundCurrent) {
    const datasets = [];
    [temperature, current, groundCurrent].forEach((o, i) => {
        if (!o) return;
        datasets.push({ label: o.title || o.id || "", data: toPoints(o.data), borderColor: palette[i], pointRadius: 0, fill: false });
        if (o.test && o.test.length) {
            datasets.push({ label: (o.title || "") + " test", data: toPoints(o.test), borderColor: palette[i], borderDash: [2, 2], pointRadius: 0, fill: false });
        }
    });
    drawChart(chartId, datasets, "");
}

function saveChartAsImage(id) {
    const chart = charts[id];
    if (!chart) return;
    const link = document.createElement("a");
    link.href = chart.toBase64Image();
    link.download = id + ".png";
    document.body.appendChild(link);
    link.click();
    link.remove();
}

// Small charts: data is JSON, [{ category: isoTime, value1 }] or [{ XAxis: isoTime, YAxis }].
function drawSmallChart(json, id, unit) {
    const rows = typeof json === "string" ? JSON.parse(json) : json;
    const points = (rows || []).map(r => ({ x: Date.parse(r.category || r.XAxis), y: Number(r.value1 !== undefined ? r.value1 : r.YAxis) }));
    drawChart(id, [{ label: unit || "", data: points, borderColor: palette[0], pointRadius: 0, fill: false }], unit || "");
    const canvas = chartCanvas(id);
    if (canvas) canvas.style.height = "120px";
}

function drawLineChart(json, id) {
    drawSmallChart(json, id, "");
}

function drawTooltipChart(json, id, units) {
    drawSmallChart(json, id, units);
}
