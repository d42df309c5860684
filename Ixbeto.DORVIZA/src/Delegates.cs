/*
 * Declares the callback signatures for node, content, tab, special-page and document-change
 * notifications, page processing and methodology import; all but the import-progress handler take
 * only an arguments object.
 */
namespace Ixbeto.DORVIZA
{
    public delegate void MethodologyNodeSelectedEventHandler(MethodologyNodeSelectedEventArgs e);
    
    public delegate void ContentSelectedEventHandler(ContentSelectedEventArgs e);
    
    public delegate void ContentOpenNewTabEventHandler(OpenNewTabEventArgs e);

    public delegate void DocumentChangedEventHandler(DocumentChangedEventArgs e);

    public delegate void TabSelectedEventHandler(TabSelectedEventArgs e);

    public delegate void SpecialPageSelectedEventHandler(SpecialPageSelectedEventArgs e);

    /// <summary>
    /// Carries the source methodologies plus the source and destination paths for data and for
    /// images.
    /// </summary>
    public delegate void ImportMethodologiesAsyncDelegate(MethodologyCollection srcMeths, string srcPath, string destPath, string srcImagesPath, string destImagesPath);

    public delegate void ImportProgressEventHandler(object sender, ImportProgressEventArgs e);
    
    public delegate void PageProcessedEventHandler(PageProcessedEventArgs e);

}
