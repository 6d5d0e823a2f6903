// Shows or hides the body of a window (vsMaxMin links).
function _hideGroup(bodyId, showId, hideId) {
	document.getElementById(bodyId).style.display = 'none';
	document.getElementById(hideId).style.display = 'none';
	document.getElementById(showId).style.display = '';
}

function _showGroup(bodyId, showId, hideId) {
	document.getElementById(bodyId).style.display = '';
	document.getElementById(showId).style.display = 'none';
	document.getElementById(hideId).style.display = '';
}
