// Injected by the desktop app into every document it shows, once the document has loaded: marks
// the page as hosted and hands it the handle of the app's main window (the app writes the handle
// in place of parent.hWnd before injecting).
(function (w) {
    w.xamlSpyHost = { hosted: true, hWnd: parent.hWnd };
})(window);
