/*
 * Numbers the four document formats; Document.MSOfficeDocumentType only yields the three Office
 * ones.
 */
namespace Ixbeto.DORVIZA
{
    public enum DORVIZADocumentType
    {
        HTML = 0,
        Word = 1,
        Excel = 2,
        PowerPoint = 3
    }
}
