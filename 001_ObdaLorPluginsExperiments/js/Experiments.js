// The case page's "add color" link (Experiments.BugDisplayEditLeft): a small form to pick a color,
// whose OK calls the page's addColor().
var ExperimentsPlugin = {
	doPopup: function (a) {
		if (!document.getElementById('ExperimentsPluginForm')) {
			var form = document.createElement('form');
			form.id = 'ExperimentsPluginForm';
			form.innerHTML = '<select name="color"><option>red</option><option>green</option><option>blue</option></select> '
				+ '<input type="button" value="OK" onclick="addColor(); this.form.parentNode.removeChild(this.form);" />';
			a.parentNode.appendChild(form);
		}
	}
};
