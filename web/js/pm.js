// The pages' forms: each fieldset[data-method] posts its fields as JSON to Page.aspx/Method and shows the answer.
// A field is typed in, or taken from what the page shows, by its attributes:
//   data-pick="CSS" data-attr="A"  clicking an element that matches CSS puts its attribute A into the field;
//   data-from="CSS" [data-attr="A"]  read when sent: the element's attribute A (of a select, its chosen option's;
//                                    A "text": its text), else its value (of a checkbox, whether it is ticked)
//                                    or text; data-from="?name": the page address's parameter;
//   data-list="CSS" data-keys="Key=source ..."  a list, one object for each element that matches CSS; a source is
//                                    [CSS inside it]["@attr" | ":checked"]["|n"] (no @ or :checked: the value;
//                                    |n: its digits as a number); an element whose number input is not above zero
//                                    is left out, unless the field has data-all;
//   data-json  JSON typed in (the placeholder shows its shape).
// data-match="RegExp": the field takes the first match in its value (e.g. the id of a selector's "id|type").
// A field named "CD.Count" goes into the object CD of the method's parameters.
// The controls inside an element with data-enabled-by="CSS" are enabled while the checkbox that matches CSS is ticked.
// A fieldset with data-go="Page.aspx" instead of data-method opens that page with its fields as the address's query.
// data-html on the fieldset also shows an answer's HTML under it (an answer's objects as rows carrying data-<key>),
// so that its rows can be clicked in turn.
function pmRead(el, attr) {
  if (!el) return "";
  if (el.tagName === "SELECT" && attr) el = el.options[el.selectedIndex];
  if (attr === "text") return el.textContent.trim();
  if (attr) return el.getAttribute(attr);
  if (el.type === "checkbox") return el.checked;
  return "value" in el && el.tagName !== "BUTTON" ? el.value : el.textContent;
}
function pmFrom(f) {
  var from = f.getAttribute("data-from");
  if (from.charAt(0) === "?") return new URLSearchParams(location.search).get(from.substring(1));
  return pmRead(document.querySelector(from), f.getAttribute("data-attr"));
}
function pmList(f) {
  var items = document.querySelectorAll(f.getAttribute("data-list")), keys = f.getAttribute("data-keys").split(" "), list = [];
  for (var i = 0; i < items.length; i++) {
    var o = {}, skip = false;
    for (var k = 0; k < keys.length; k++) {
      var m = /^(\w+)=(.*?)(@[\w-]+|:checked)?(\|n)?$/.exec(keys[k]), el = m[2] ? items[i].querySelector(m[2]) : items[i], v;
      if (m[3] === ":checked") v = el.checked;
      else if (m[3]) v = pmRead(el, m[3].substring(1));
      else if (el.type === "number") { v = Number(el.value); skip = skip || !(v > 0) && !f.hasAttribute("data-all"); }
      else v = el.value;
      o[m[1]] = m[4] ? Number(String(v).replace(/[^\d.-]/g, "")) : v;
    }
    if (!skip) list.push(o);
  }
  return list;
}
function pmShow(fs, status, text) {
  var error = /<h2 class="exceptionMessage">([^<]*)/.exec(text) || (status >= 400 && /^\{"Message":("(?:[^"\\]|\\.)*")/.exec(text));
  if (error && error[1].charAt(0) === '"') error[1] = JSON.parse(error[1]);
  fs.querySelector("pre.answer").textContent = status + " " + (error ? error[1] : text);
  if (!fs.hasAttribute("data-html")) return;
  var box = fs.querySelector("div.answer") || fs.appendChild(document.createElement("div")), d;
  box.className = "answer";
  try { d = JSON.parse(text).d; } catch (e) { d = ""; }
  if (d instanceof Object && !(d instanceof Array)) d = [d];
  if (d instanceof Array) d = "<table>" + d.map(function (r) {
    var ks = r instanceof Object && !(r instanceof Array) ? Object.keys(r) : [];
    return "<tr" + ks.map(function (k) { return " data-" + k + "=\"" + r[k] + "\""; }).join("") + "><td>" +
      (r instanceof Object ? Object.keys(r).map(function (k) { return r[k]; }) : [r]).join("</td><td>") + "</td></tr>";
  }).join("") + "</table>";
  box.innerHTML = d;
}
document.addEventListener("change", function (e) {
  var els = document.querySelectorAll("[data-enabled-by]");
  for (var i = 0; i < els.length; i++) if (e.target.matches(els[i].getAttribute("data-enabled-by"))) {
    var ctl = els[i].querySelectorAll("input, select");
    for (var k = 0; k < ctl.length; k++) ctl[k].disabled = !e.target.checked;
  }
});
document.addEventListener("click", function (e) {
  var picks = document.querySelectorAll("[data-pick]");
  for (var p = 0; p < picks.length; p++) {
    var hit = e.target.closest(picks[p].getAttribute("data-pick"));
    if (hit) picks[p].value = hit.getAttribute(picks[p].getAttribute("data-attr"));
  }
  var button = e.target;
  if (button.tagName !== "BUTTON" || button.closest("div.answer")) return;
  var fs = button.closest("fieldset[data-method], fieldset[data-go]");
  if (!fs) return;
  var data = {}, out = fs.querySelector("pre.answer");
  var els = fs.querySelectorAll("input[name], textarea[name], select[name]");
  try {
    for (var i = 0; i < els.length; i++) {
      var el = els[i];
      var v = el.hasAttribute("data-from") ? (el.value = pmFrom(el)) : el.hasAttribute("data-list") ? pmList(el) : el.type === "checkbox" ? el.checked :
        el.getAttribute("data-json") ? (el.value === "" ? null : JSON.parse(el.value)) : el.value, n = el.name.split(".");
      if (el.hasAttribute("data-match")) v = (String(v).match(new RegExp(el.getAttribute("data-match"))) || [""])[0];
      if (n.length > 1) (data[n[0]] = data[n[0]] || {})[n[1]] = v; else data[el.name] = v;
    }
  } catch (err) { out.textContent = "JSON: " + err.message; return; }
  if (fs.hasAttribute("data-go")) { location.href = fs.getAttribute("data-go") + "?" + new URLSearchParams(data); return; }
  var xhr = new XMLHttpRequest();
  xhr.open("POST", location.pathname + "/" + fs.getAttribute("data-method"));
  xhr.setRequestHeader("Content-Type", "application/json; charset=utf-8");
  xhr.onload = function () { pmShow(fs, xhr.status, xhr.responseText); };
  xhr.onerror = function () { out.textContent = "error"; };
  xhr.send(JSON.stringify(data));
});
