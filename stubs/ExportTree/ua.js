// Small working replacement for the browser-detection script that the exported web site loads
// before its tree script (the original can't be had here). Pages only read navigator.family.
navigator.family = document.all ? 'ie4' : (document.layers ? 'nn4' : 'gecko');
