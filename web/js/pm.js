// The pages' forms: each fieldset[data-method] posts its fields as JSON to Page.aspx/Method and shows the answer.
// A field is typed in, or taken from what the page shows, by its attributes:
//   data-pick="CSS" data-attr="A"  clicking an element that matches CSS puts its attribute A into the field;
//   data-from="CSS" [data-attr="A"]  read when sent: the element's attribute A (of a select, its chosen option's),
//                                    else its value or text; data-from="?name": the page address's parameter;
//   data-list="CSS" data-keys="Key=source ..."  a list, one object for each element that matches CSS; a source is
//                                    [CSS inside it]["@attr" | ":checked"]["|n"] (no @ or :checked: the value;
//                                    |n: its digits as a number); an element whose number input is not above zero
//                                    is left out;
//   data-json  JSON typed in (the placeholder shows its shape).
// data-html on the fieldset also shows an answer's HTML under it, so that its rows can be clicked in turn.
function pmRead(el, attr) {
  if (!el) return "";
  if (attr) return (el.tagName === "SELECT" ? el.options[el.selectedIndex] : el).getAttribute(attr);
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
      else if (m[3]) v = el.getAttribute(m[3].substring(1));
      else if (el.type === "number") { v = Number(el.value); skip = skip || !(v > 0); }
      else v = el.value;
      o[m[1]] = m[4] ? Number(String(v).replace(/[^\d.-]/g, "")) : v;
    }
    if (!skip) list.push(o);
  }
  return list;
}
function pmShow(fs, status, text) {
  var error = /<h2 class="exceptionMessage">([^<]*)/.exec(text);
  fs.querySelector("pre.answer").textContent = status + " " + (error ? error[1] : text);
  if (!fs.hasAttribute("data-html")) return;
  var box = fs.querySelector("div.answer") || fs.appendChild(document.createElement("div")), d;
  box.className = "answer";
  try { d = JSON.parse(text).d; } catch (e) { d = ""; }
  if (d instanceof Array) d = "<table>" + d.map(function (r) {
    return "<tr><td>" + (r instanceof Object ? Object.keys(r).map(function (k) { return r[k]; }) : [r]).join("</td><td>") + "</td></tr>";
  }).join("") + "</table>";
  else if (d instanceof Object) d = Object.keys(d).map(function (k) { return k + ": " + d[k]; }).join("<br/>");
  box.innerHTML = d;
}
document.addEventListener("click", function (e) {
  var picks = document.querySelectorAll("[data-pick]");
  for (var p = 0; p < picks.length; p++) {
    var hit = e.target.closest(picks[p].getAttribute("data-pick"));
    if (hit) picks[p].value = hit.getAttribute(picks[p].getAttribute("data-attr"));
  }
  var b = e.target;
  if (b.tagName !== "BUTTON") return;
  var fs = b.closest("fieldset[data-method]");
  if (!fs) return;
  var data = {}, out = fs.querySelector("pre.answer");
  var els = fs.querySelectorAll("input[name], textarea[name], select[name]");
  try {
    for (var i = 0; i < els.length; i++) {
      var el = els[i];
      if (el.hasAttribute("data-from")) el.value = pmFrom(el);
      if (el.hasAttribute("data-list")) data[el.name] = pmList(el);
      else if (el.type === "checkbox") data[el.name] = el.checked;
      else if (el.getAttribute("data-json")) data[el.name] = el.value === "" ? null : JSON.parse(el.value);
      else data[el.name] = el.value;
    }
  } catch (err) { out.textContent = "JSON: " + err.message; return; }
  var x = new XMLHttpRequest();
  x.open("POST", location.pathname + "/" + fs.getAttribute("data-method"));
  x.setRequestHeader("Content-Type", "application/json; charset=utf-8");
  x.onload = function () { pmShow(fs, x.status, x.responseText); };
  x.onerror = function () { out.textContent = "error"; };
  x.send(JSON.stringify(data));
});
