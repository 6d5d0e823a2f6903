// Drag and drop of the windows of a desktop between its panels (vsdesktop's drag mode).
// The page creates dragHelper and defines updateDragState(), called after each drop.
var dragContainers = [];
var dragItem = null;

function CreateDragContainer() {
	for (var i = 0; i < arguments.length; i++) {
		var zone = arguments[i];
		dragContainers.push(zone);
		var items = zone.getElementsByTagName('DIV');
		for (var j = 0; j < items.length; j++) {
			if (items[j].className == 'DragBox') items[j].onmousedown = startDrag;
		}
	}
	document.onmousemove = moveDrag;
	document.onmouseup = endDrag;
}

function startDrag(e) {
	dragItem = this;
	dragItem.className = dragItem.getAttribute('dragClass');
	dragHelper.innerHTML = dragItem.innerHTML;
	dragHelper.style.display = 'block';
	moveDrag(e);
	return false;
}

function zoneAt(x, y) {
	for (var i = 0; i < dragContainers.length; i++) {
		var r = dragContainers[i].getBoundingClientRect();
		if (x >= r.left && x <= r.right && y >= r.top && y <= r.bottom) return dragContainers[i];
	}
	return null;
}

function moveDrag(e) {
	if (!dragItem) return;
	e = e || window.event;
	dragHelper.style.left = (e.pageX + 8) + 'px';
	dragHelper.style.top = (e.pageY + 8) + 'px';
}

function endDrag(e) {
	if (!dragItem) return;
	e = e || window.event;
	var zone = zoneAt(e.clientX, e.clientY);
	if (zone) {
		var before = null;
		var items = zone.getElementsByTagName('DIV');
		for (var i = 0; i < items.length && !before; i++) {
			var r = items[i].getBoundingClientRect();
			if (items[i] != dragItem && items[i].className == 'DragBox' && e.clientY < r.top + r.height / 2) before = items[i];
		}
		zone.insertBefore(dragItem, before);
	}
	dragItem.className = 'DragBox';
	dragItem = null;
	dragHelper.style.display = 'none';
	updateDragState();
}

// The ids of the windows in a zone, in order, separated by commas.
function portletsInZone(zoneId) {
	var ids = [];
	var items = document.getElementById(zoneId).getElementsByTagName('DIV');
	for (var i = 0; i < items.length; i++) {
		if (items[i].className == 'DragBox' || items[i].className == items[i].getAttribute('dragClass')) ids.push(items[i].id);
	}
	return ids.join(',');
}
