// Stand-in for the data library's security helper: the core sets this flag on iOS.
namespace DevExpress.Data.Helpers;

public static class SecurityHelper
{
    public static bool ForcePartialTrustMode { get; set; }
}
