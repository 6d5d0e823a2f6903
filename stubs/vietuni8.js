// Stand-in for the Vietnamese typing library (served as /js/unikeyjs/vietuni8.js): it only keeps
// the typing mode that the pages set; it does not convert keystrokes.
var vietuniTypingMode = 0;
function setTypingMode(mode) {
	vietuniTypingMode = mode;
}
