// Stand-in for the data library's argument guard.
namespace DevExpress.Utils;

public static class Guard
{
    public static void ArgumentNotNull(object value, string name)
    {
        if (value == null)
            throw new ArgumentNullException(name);
    }
}
