/*
 * Numbers the special pages and the fields a search hit can come from.
 */
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
    public enum SpecialPage
    {
        Search = 1
    }
    public enum SearchResultFrom
    {
        Name,
        Keywords,
        Summary,
        Content
    }
}
