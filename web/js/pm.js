document.addEventListener("click", function (e) {
  var b = e.target;
  if (b.tagName !== "BUTTON") return;
  var fs = b.closest("fieldset[data-method]");
  if (!fs) return;
  var data = {}, out = fs.querySelector("pre.answer");
  var els = fs.querySelectorAll("input[name], textarea[name]");
  try {
    for (var i = 0; i < els.length; i++) {
      var el = els[i];
      if (el.type === "checkbox") data[el.name] = el.checked;
      else if (el.getAttribute("data-json")) data[el.name] = el.value === "" ? null : JSON.parse(el.value);
      else data[el.name] = el.value;
    }
  } catch (err) { out.textContent = "JSON: " + err.message; return; }
  var x = new XMLHttpRequest();
  x.open("POST", location.pathname + "/" + fs.getAttribute("data-method"));
  x.setRequestHeader("Content-Type", "application/json; charset=utf-8");
  x.onload = function () { out.textContent = x.status + " " + x.responseText; };
  x.onerror = function () { out.textContent = "error"; };
  x.send(JSON.stringify(data));
});
