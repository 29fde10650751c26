// Stand-in for DLToolkit.Forms.Controls.FlowListView (not served here): its Init and its linker
// Preserve attribute. No page shows a FlowListView.
namespace DLToolkit.Forms.Controls
{
    public static class FlowListView
    {
        public static void Init() { }
    }
}

namespace DLToolkit.Forms.Controls.Helpers.FlowListView
{
    [System.AttributeUsage(System.AttributeTargets.All)]
    public sealed class PreserveAttribute : System.Attribute
    {
        public bool AllMembers;
    }
}
