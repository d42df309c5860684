// Small working replacement for the navigation-tree script of the exported web site (the original
// can't be had here). leftnav.htm builds folders with gFld and addChildren, sets foldersTree and
// calls initializeDocument; the pages call findObj, forceOpeningOfAncestorFolders and clickOnLink.
// Folders open and close when their icon is clicked; a page opens in the frame named by its link.
var USETEXTLINKS = 0, STARTALLOPEN = 0, PRESERVESTATE = 0, ICONPATH = '', HIGHLIGHT = 0;
var foldersTree = null, lastClicked = null, nodeCount = 0;

function TreeNode(name, link, isFolder) {
  this.name = name; this.link = link; this.isFolder = isFolder;
  this.children = []; this.parent = null; this.isOpen = STARTALLOPEN == 1;
  this.id = nodeCount++; this.xID = null; this.navObj = null;
}
TreeNode.prototype.addChildren = function (list) {
  for (var i = 0; i < list.length; i++) {
    var child = list[i] instanceof TreeNode ? list[i] : new TreeNode(list[i][0], list[i][1], false);
    child.parent = this;
    this.children.push(child);
  }
};
TreeNode.prototype.forceOpeningOfAncestorFolders = function () {
  for (var n = this.parent; n; n = n.parent) n.isOpen = true;
  drawTree();
};

function gFld(name, link) { return new TreeNode(name, link, true); }

function findObj(xID, node) {
  node = node || foldersTree;
  if (!node) return null;
  if (String(node.xID) == String(xID)) return node;
  for (var i = 0; i < node.children.length; i++) {
    var found = findObj(xID, node.children[i]);
    if (found) return found;
  }
  return null;
}

function clickOnLink(xID, link, target) {
  var node = findObj(xID);
  if (HIGHLIGHT == 1 && node) { lastClicked = node; drawTree(); }
  var frame = parent.frames[target];
  if (frame) frame.location.href = link; else window.open(link, target);
}

function clickOnFolder(id) {
  var node = findById(foldersTree, id);
  if (node) { node.isOpen = !node.isOpen; drawTree(); }
}

function findById(node, id) {
  if (node.id == id) return node;
  for (var i = 0; i < node.children.length; i++) {
    var found = findById(node.children[i], id);
    if (found) return found;
  }
  return null;
}

function nodeHtml(node, depth) {
  var icon = node.isFolder ? (node.isOpen ? 'ftv2folderopen.gif' : 'ftv2folderclosed.gif') : 'ftv2doc.gif';
  var style = node == lastClicked ? ' style="background-color:#c0d0f0"' : '';
  var html = '<div id="node' + node.id + '" style="padding-left:' + (depth * 16) + 'px"' + style + '>';
  html += node.isFolder ? '<a href="javascript:clickOnFolder(' + node.id + ')"><img src="' + ICONPATH + icon + '" border="0"></a> '
                        : '<img src="' + ICONPATH + icon + '"> ';
  html += '<a href="javascript:clickOnLink(\'' + node.xID + '\', \'' + node.link + '\', \'basefrm\')">' + node.name + '</a></div>';
  if (node.isFolder && node.isOpen)
    for (var i = 0; i < node.children.length; i++) html += nodeHtml(node.children[i], depth + 1);
  return html;
}

function bindNavObjs(node) {
  node.navObj = document.getElementById('node' + node.id);
  for (var i = 0; i < node.children.length; i++) bindNavObjs(node.children[i]);
}

function drawTree() {
  var holder = document.getElementById('tree');
  if (!holder || !foldersTree) return;
  holder.innerHTML = nodeHtml(foldersTree, 0);
  bindNavObjs(foldersTree);
}

function initializeDocument() {
  if (foldersTree) foldersTree.isOpen = true;
  document.write('<div id="tree"></div>');
  drawTree();
}
