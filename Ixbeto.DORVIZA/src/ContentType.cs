/*
 * Lists the kinds of content item as integer codes, with Unknown at -1 and NotSpecified at 0 set
 * apart from the real kinds.
 */
using System.Windows.Forms;

namespace Ixbeto.DORVIZA
{
    public enum ContentType
    {
        Unknown = -1,
        NotSpecified = 0,
        Template = 1,
        CaseStudy = 2,
        Workflow = 3,
        LifeCycle = 4,
        Folder = 5,
        StartingOff = 6,
        Roadmap = 7,
        Help = 8,
        TrialPlaceholder = 9,
        Tutorial = 10,
        CustomTab = 11,
        All = 12,
        Standards = 13,
        Document = 14,
        doc = 15
    }
}
